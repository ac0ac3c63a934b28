/*
 * Tests the form's public methods against the real places file through Data. Because
 * frmMain.Places is static, each test's constructor empties places.dat and reloads it, so every
 * test starts with no places. xUnit builds a new class instance for each test, so this reset runs
 * before every test.
 */
using System;
using Welvevio.CryptIO;
using Welvevio.LunchPicker.UI;
using Xunit;

namespace Welvevio.Tests
{
    public class LunchPickerTests : IDisposable
    {
        private frmMain _form;

        public LunchPickerTests()
        {
            EncryptedIO.WriteData("places.dat", "");
            Data.LoadData();
            _form = new frmMain();
        }

        public void Dispose()
        {
            _form.Dispose();
        }

        [Fact]
        public void PlacesAddedAndRemovedAreSavedForAFreshLoad()
        {
            _form.AddPlace("Cafe", PaymentType.Cash);
            _form.AddPlace("Deli", PaymentType.Check | PaymentType.Credit);
            // With memory cleared, the counts below can only come from what LoadData read back.
            frmMain.Places.Clear();
            Assert.True(Data.LoadData());
            Assert.Equal(2, frmMain.Places.Count);
            // A combined payment type survives saving and loading.
            Assert.Equal(PaymentType.Check | PaymentType.Credit, ((Place)frmMain.Places[1]).PaymentType);
            _form.RemovePlace(0);
            // RemovePlace also saved, so after reloading only Deli is left.
            Data.LoadData();
            Assert.Equal("Deli", ((Place)frmMain.Places[0]).Name);
            Assert.Single(frmMain.Places);
        }

        [Fact]
        public void RepeatedNameIsRefused()
        {
            _form.AddPlace("Cafe", PaymentType.Cash);
            Exception ex = Assert.Throws<Exception>(delegate { _form.AddPlace("Cafe", PaymentType.Credit); });
            Assert.Equal("The restaurant names must be unique.", ex.Message);
            Assert.Single(frmMain.Places);
        }

        [Fact]
        public void PickRanksThePlacesAndHonoursThePaymentFilter()
        {
            // With no places Count is zero, so there is no winner.
            Assert.Null(_form.PickLunch(PaymentType.None));
            _form.AddPlace("Cafe", PaymentType.Cash);
            _form.AddPlace("Deli", PaymentType.Credit);
            _form.AddPlace("Bistro", PaymentType.Cash);
            // Only Deli takes Credit, so it alone scores above zero and comes first.
            Assert.Equal("Deli", _form.PickLunch(PaymentType.Credit).Name);
            Assert.Equal(0, ((Place)frmMain.Places[1]).Score);
            Assert.Equal("Bistro", ((Place)frmMain.Places[1]).Name);
            // No place takes Check, so every score is 0 and null comes back.
            Assert.Null(_form.PickLunch(PaymentType.Check));
            _form.PickLunch(PaymentType.None);
            // With None every place is eligible, so every score is 1 to 100 and the scores come
            // out in falling order.
            for (int i = 0; i < 3; ++i)
                Assert.True(((Place)frmMain.Places[i]).Score >= 1);
            Assert.True(((Place)frmMain.Places[0]).Score >= ((Place)frmMain.Places[1]).Score);
            Assert.True(((Place)frmMain.Places[1]).Score >= ((Place)frmMain.Places[2]).Score);
        }

        [Fact]
        public void RegistrationIsWrittenAndReadBack()
        {
            _form.Register("Ann Smith");
            Assert.Equal("Ann Smith", Data.ReadRegistrationData());
        }

        [Fact]
        public void LoadDataRefusesRepeatedNamesAndTellsAnEmptyFile()
        {
            // The constructor left the file empty, and LoadData then returns false.
            Assert.False(Data.LoadData());
            // Records end in ^, and Cafe appears twice, so loading throws the same message that
            // AddPlace uses.
            EncryptedIO.WriteData("places.dat", "Cafe|1^Deli|2^Cafe|4^");
            Exception ex = Assert.Throws<Exception>(delegate { Data.LoadData(); });
            Assert.Equal("The restaurant names must be unique.", ex.Message);
            EncryptedIO.WriteData("places.dat", "Cafe|1^Deli|2^");
            Assert.True(Data.LoadData());
            Assert.Equal(2, frmMain.Places.Count);
        }
    }
}
