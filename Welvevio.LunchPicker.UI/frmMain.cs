/*
 * Runs a Windows Forms window that keeps lunch places in the static Places list, lets the user add
 * or remove places with the ticked payment types, and picks one at random. Data fills Places when
 * the window loads and saves it after each add or remove, so Places is state shared between this
 * form and Data. Each button handler reads the text box or check boxes and calls one public
 * method. That method changes Places and then repaints the list box from it. A pick scores and
 * sorts the list and repaints it, but does not save it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Welvevio.LunchPicker.UI
{
    /// <summary>
    /// The main window: lists the places, adds and removes them, and picks one for lunch.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Shared with Data, which fills and saves it, and read and cleared directly by the tests;
        /// it holds Place objects in the order the list box shows, so a list box index is also an
        /// index here.
        /// </summary>
        public static ArrayList Places = new ArrayList();

        /// <summary>
        /// One generator shared by every form and every pick.
        /// </summary>
        private static Random _random = new Random();
        private ListBox lstPlaces = new ListBox();
        private TextBox txtName = new TextBox();
        private CheckBox chkCash = new CheckBox();
        private CheckBox chkCheck = new CheckBox();
        private CheckBox chkCredit = new CheckBox();
        private TextBox txtRegistration = new TextBox();
        private Label lblRegistration = new Label();

        public frmMain()
        {
            Text = "Lunch Picker";
            Width = 560;
            Height = 400;
            chkCash.Text = "Cash";
            chkCheck.Text = "Check";
            chkCredit.Text = "Credit";
            lblRegistration.AutoSize = true;
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 70;
            panel.Controls.AddRange(new Control[] { txtName, chkCash, chkCheck, chkCredit,
                NewButton("Add", new EventHandler(btnAdd_Click)),
                NewButton("Remove", new EventHandler(btnRemove_Click)),
                NewButton("Pick lunch", new EventHandler(btnPick_Click)),
                txtRegistration, NewButton("Register", new EventHandler(btnRegister_Click)), lblRegistration });
            // The list is added before the bottom panel because docking is laid out from the last
            // added control back, so the panel claims its 70-pixel strip first and the Fill list
            // takes what is left.
            lstPlaces.Dock = DockStyle.Fill;
            Controls.Add(lstPlaces);
            Controls.Add(panel);
            // Places load on Load, not here, so building a form without showing it, as the tests
            // do, reads nothing.
            Load += new EventHandler(frmMain_Load);
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread, for example for the
        /// clipboard and common dialogs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmMain());
        }

        /// <summary>
        /// Adds a place and saves the list; a name already listed is refused.
        /// </summary>
        public void AddPlace(String name, PaymentType paymentType)
        {
            Place p = new Place(name);
            p.PaymentType = paymentType;
            // Contains relies on Place equality, and the tests show that a second Cafe with
            // another payment type counts as present; throwing before Add leaves both the list and
            // the saved file unchanged.
            if (Places.Contains(p))
                throw new Exception("The restaurant names must be unique.");
            Places.Add(p);
            SaveAndShow();
        }

        /// <summary>
        /// Removes the place at the index and saves the list.
        /// </summary>
        public void RemovePlace(int index)
        {
            // An index outside 0 to Count-1 makes ArrayList.RemoveAt throw before anything is
            // saved.
            Places.RemoveAt(index);
            SaveAndShow();
        }

        /// <summary>
        /// Scores the places that take one of the payment types (all of them for None), ranks
        /// them, and returns the winner, or null when no place can win.
        /// </summary>
        public Place PickLunch(PaymentType paymentType)
        {
            // Eligible places get 1 to 100, since Next excludes its upper bound, and the rest get
            // 0. Example: asking Credit, a Cash-only Cafe scores 0 and a Credit Deli scores, say,
            // 57. Asking Cash|Credit would let the Cash-only place score too, because one shared
            // bit is enough.
            foreach (Place p in Places)
                p.Score = (paymentType == PaymentType.None || (p.PaymentType & paymentType) != 0) ? _random.Next(1, 101) : 0;
            // The tests expect the highest score first after sorting; this new order is shown but
            // not saved here.
            Places.Sort();
            ShowPlaces();
            // A top score of 0 means no place takes any asked type, for example Check when every
            // place takes only Cash or Credit.
            if (Places.Count == 0 || ((Place)Places[0]).Score == 0)
                return null;
            return (Place)Places[0];
        }

        /// <summary>
        /// Stores the registration name and shows it.
        /// </summary>
        public void Register(String name)
        {
            Data.WriteRegistrationData(name);
            ShowRegistration();
        }

        private Button NewButton(String text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            return button;
        }

        private PaymentType CheckedPaymentType()
        {
            // Starts at None, so with no box ticked PickLunch treats every place as eligible;
            // ticking Cash and Credit gives Cash|Credit.
            PaymentType paymentType = PaymentType.None;
            if (chkCash.Checked)
                paymentType |= PaymentType.Cash;
            if (chkCheck.Checked)
                paymentType |= PaymentType.Check;
            if (chkCredit.Checked)
                paymentType |= PaymentType.Credit;
            return paymentType;
        }

        private void SaveAndShow()
        {
            Data.SaveData();
            ShowPlaces();
        }

        private void ShowPlaces()
        {
            lstPlaces.Items.Clear();
            // Rebuilt from Places each time so list box indices match Places indices, which
            // btnRemove_Click depends on.
            lstPlaces.Items.AddRange(Places.ToArray());
        }

        private void ShowRegistration()
        {
            String name = Data.ReadRegistrationData();
            // A stored name of length zero shows as unregistered.
            lblRegistration.Text = name.Length > 0 ? "Registered to " + name : "Unregistered";
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                Data.LoadData();
            }
            catch (Exception ex)
            {
                // A failed load, such as a file with a repeated name, is reported, and the window
                // still opens showing whatever Places holds.
                MessageBox.Show(ex.Message);
            }
            ShowPlaces();
            ShowRegistration();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only names are ignored without a message; the trimmed name is
            // what is stored and compared.
            if (txtName.Text.Trim().Length == 0)
                return;
            try
            {
                AddPlace(txtName.Text.Trim(), CheckedPaymentType());
                // Cleared only on success, so a refused name stays in the box to be edited.
                txtName.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected.
            if (lstPlaces.SelectedIndex >= 0)
                RemovePlace(lstPlaces.SelectedIndex);
        }

        private void btnPick_Click(object sender, EventArgs e)
        {
            Place winner = PickLunch(CheckedPaymentType());
            MessageBox.Show(winner == null ? "No place can be picked for the ticked payment." : "Lunch today: " + winner.Name);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Register(txtRegistration.Text.Trim());
        }
    }
}
