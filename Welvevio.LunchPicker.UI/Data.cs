using System;
using System.Text;
using Welvevio.CryptIO;

namespace Welvevio.LunchPicker.UI
{
    public class Data
    {
        private const string DATA_FILE = "places.dat";
        private const string REG_FILE = "reg.dat";

        private Data() { }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public static bool LoadData()
        {
            String list = EncryptedIO.ReadData(DATA_FILE);
            String[] places = list.Split('^');
            frmMain.Places.Clear();
            for (int i = 0; i < places.Length; ++i)
            {
                // Skips empty segments, such as the one after the trailing '^' that SaveData
                // writes, so "A|1^" yields one place, not two.
                if (places[i].Length > 0)
                {
                    Place p = new Place(places[i]);
                    // Duplicate detection relies on Place's equality; a
                    // repeated restaurant name aborts the load after Places has already been
                    // cleared and partly refilled.
                    if (frmMain.Places.Contains(p))
                        throw new Exception("The restaurant names must be unique.");
                    frmMain.Places.Add(p);
                }
            }
            // Returns false when the file holds no places.
            return frmMain.Places.Count > 0;
        }

        /// <summary>
        /// Saves the data.
        /// </summary>
        public static void SaveData()
        {
            StringBuilder list = new StringBuilder();
            for (int i = 0; i < frmMain.Places.Count; ++i)
            {
                Place p = (Place)frmMain.Places[i];
                // Each record is "name|payment^" with the payment type as its integer value, so
                // "Cafe|2^"; LoadData splits on '^' and Place parses the rest.
                list.AppendFormat("{0}|{1}^", p.Name, (int)p.PaymentType);
            }
            EncryptedIO.WriteData(DATA_FILE, list.ToString());
        }

        /// <summary>
        /// Reads the registration data.
        /// </summary>
        public static String ReadRegistrationData()
        {
            String data = String.Empty;
            try
            {
                data = EncryptedIO.ReadData(REG_FILE);
            }
            catch { data = String.Empty; }
            return data;
        }

        /// <summary>
        /// Writes the registration data.
        /// </summary>
        /// <param name="data">The data.</param>
        public static void WriteRegistrationData(String data)
        {
            EncryptedIO.WriteData(REG_FILE, data);
        }
    }
}
