/*
 * Registers a product warranty from one page that holds two parallel forms: the ctn_bireysel form
 * and the ctn_kurumsal form, switched by the chk_bireysel and chk_kurumsal check boxes. Each form
 * has a barcode button that pushes a ZXing scanner page and copies the scanned text into its
 * serial field. Each form also has country, city and district pickers that refill one another,
 * plus purchase-type and usage pickers that show or hide dependent fields. A save press first runs
 * that form's validator, which flags the first empty field and stops. Then, if a "UserId"
 * preference exists, it fills a WarrantySaver from the controls, calls the matching save method,
 * and on success shows an alert and pops the page.
 */
using DormeNex.Models;
using DormeNex.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace DormeNex.Views.Warranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantySave : ContentPage
    {
        public WarrantySave()
        {
            InitializeComponent();

            // Starts with chk_bireysel checked, which IsEmpty needs before it validates anything;
            // the ctn_bireysel form is therefore the one validated until the user switches.
            chk_bireysel.IsChecked = true;
        }

        /// <summary>
        /// Makes the check boxes in one StackLayout act like a radio pair. If the sender was just
        /// unchecked, every other box in the layout is checked and the visible container follows
        /// that box's ClassId. If the sender was just checked, the others are unchecked and the
        /// container follows the sender. Example: checking chk_kurumsal unchecks chk_bireysel,
        /// shows ctn_kurumsal and hides ctn_bireysel.
        /// </summary>
        private void chk_bireysel_CheckedChanged(object sender, EventArgs e)
        {
            // The layout that holds all the options is the check box's grandparent, not its
            // parent; any other shape of visual tree makes this handler do nothing.
            if (sender is DevExpress.XamarinForms.Editors.CheckEdit checkEdit && checkEdit.Parent.Parent is StackLayout stack)
            {
                var siblings = stack.Children.Where(x => x != checkEdit);

                foreach (var sib in siblings)
                {
                    if (checkEdit.IsChecked != true)
                    {
                        // Reflection requires every other child of that StackLayout to expose an
                        // IsChecked property, because GetProperty returns null for a child without
                        // one.
                        sib.GetType().GetProperty("IsChecked").SetValue(sib, true);

                        // Visibility depends on ClassId matching "chk_bireysel" or "chk_kurumsal"
                        // exactly; a ClassId matching neither hides both containers.
                        ctn_bireysel.IsVisible = sib.ClassId == "chk_bireysel" ? true : false;
                        ctn_kurumsal.IsVisible = sib.ClassId == "chk_kurumsal" ? true : false;
                    }
                    else
                    {
                        sib.GetType().GetProperty("IsChecked").SetValue(sib, false);

                        ctn_bireysel.IsVisible = checkEdit.ClassId == "chk_bireysel" ? true : false;
                        ctn_kurumsal.IsVisible = checkEdit.ClassId == "chk_kurumsal" ? true : false;
                    }
                }
            }
        }

        // Bireysel
        private void btn_scanner_Clicked(object sender, EventArgs e)
        {
            // The view model is created outside the UI-thread lambda and captured by it and by
            // OnScanResult, so the same instance is both started and stopped.
            var scanning = new ScanningViewModel();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var page = new ScannerPage();
                scanning.CropRatio = 75;
                page.BindingContext = scanning;
                page.Title = "Buraya Barkodu Getirin ...";
                // Scanning is started before the page is pushed, so the camera is already running
                // when the page appears.
                await scanning.StartScanningAsync();
                page.HasCancel = false;
                // On a result the handler stops the scanner, pops the scanner page, and awaits an
                // alert titled with the scanned text. Only after the user dismisses the alert does
                // the text go into txt_seri_no.
                page.OnScanResult = async (result) =>
                {
                    await scanning.StopScanningAsync();
                    await Navigation.PopAsync();
                    await DisplayAlert(result.Text, null, "Okutulan Seri Numarasını Onaylıyorum");

                    if (result != null)
                        txt_seri_no.Text = result.Text;
                };
                await Navigation.PushAsync(page);
            });
        }
        /// <summary>
        /// Purchase Id "1" shows only the platform picker and "2" shows only the store-name field;
        /// any other Id hides both. IsEmpty mirrors this, requiring the platform for "1" and the
        /// store name for every other Id.
        /// </summary>
        private void cmb_alim_tipi_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
            {
                cmb_platformlar.IsVisible = selectedPurchase.Id == "1" ? true : false;
                txt_magaza_adi.IsVisible = selectedPurchase.Id == "2" ? true : false;
            }
        }

        /// <summary>
        /// Replaces the city list with the cities of the chosen country; the district picker keeps
        /// whatever list it already had.
        /// </summary>
        private void cmb_ulkeler_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_ulkeler.SelectedItem is Models.Country selectedCountry)
                cmb_iller.ItemsSource = Models.Data.GetCities(selectedCountry.Id);
        }

        /// <summary>
        /// Replaces the district list with the districts of the chosen city.
        /// </summary>
        private void cmb_iller_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_iller.SelectedItem is Models.City selectedCity)
                cmb_ilceler.ItemsSource = Models.Data.GetDistricts(selectedCity.Id);
        }

        /// <summary>
        /// Usage Id "3" shows the plate field; IsEmpty demands a plate only in that case.
        /// </summary>
        private void cmb_kullanim_alani_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_kullanim_alani.SelectedItem is Models.Usage selectedUsage)
                txt_plaka.IsVisible = selectedUsage.Id == "3" ? true : false;
        }

        /// <summary>
        /// Validates the form, then builds a WarrantySaver for the ctn_bireysel form with
        /// Customer_Type_Id 1 and saves it. Without a stored "UserId" the press does nothing and
        /// shows nothing.
        /// </summary>
        private async void btn_kaydet_Clicked(object sender, EventArgs e)
        {
            // Boş Alan Denetimi
            if (await IsEmpty()) return;

            if (Preferences.ContainsKey("UserId"))
            {
                // Servis Nesnesi Oluşturuluyor
                WarrantySaver serv = new WarrantySaver();
                // The four Id properties and Customer_Type_Id are set only when both the purchase
                // and usage pickers hold typed items; otherwise they keep whatever WarrantySaver
                // starts with.
                if (cmb_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
                {
                    if (cmb_kullanim_alani.SelectedItem is Usage selectedUsage)
                    {
                        // NationalityId falls back to 1 when no Country is selected.
                        serv.NationalityId = cmb_ulkeler.SelectedItem is Models.Country selectedCountry ? Convert.ToInt32(selectedCountry.Id) : 1;
                        serv.Usage_Id = Convert.ToInt32(selectedUsage.Id);
                        serv.Purchase_Id = Convert.ToInt32(selectedPurchase.Id);
                        serv.User_Id = Convert.ToInt32(Preferences.Get("UserId", 0));
                        serv.Customer_Type_Id = 1;
                    }
                }

                // TC_No receives the same serial-number text as ProductSerialGarantie below.
                serv.TC_No = txt_seri_no.Text;
                serv.Store_Name = txt_magaza_adi.Text ?? string.Empty;
                // Convert.ToInt32 turns a null SelectedValue into 0 and throws on a non-numeric
                // value. Validation guarantees a city and district here, but the platform picker
                // may be empty when the purchase type is not "1", giving Store_Platform_Id 0.
                serv.Store_City_Id = Convert.ToInt32(cmb_iller.SelectedValue);
                serv.Store_District_Id = Convert.ToInt32(cmb_ilceler.SelectedValue);
                serv.Store_Address = txt_adres.Text ?? string.Empty;
                serv.Store_Platform = cmb_platformlar.Text ?? string.Empty;
                serv.Store_Platform_Id = Convert.ToInt32(cmb_platformlar.SelectedValue);
                serv.ProductSerialGarantie = txt_seri_no.Text;
                serv.Plate = txt_plaka.Text ?? string.Empty;
                serv.CustomerName = txt_adi.Text;
                serv.CustomerLastName = txt_soyadi.Text;
                serv.CustomerNumber = txt_telefon.Text;
                serv.CustomerEmail = txt_email.Text;
                // The buying date is the moment of saving, in UTC, not a date the user enters.
                serv.Buying_Date = DateTime.Now.ToUniversalTime();

                // Price is fixed at 0 for this form; the ctn_kurumsal save leaves Price unset.
                serv.Price = 0;

                // A false result leaves the page open with no message.
                if (await serv.SaveWarrantyAsync())
                {

                    // The success alert is shown on the application's main page rather than on
                    // this page.
                    await App.Current.MainPage.DisplayAlert("Başarılı", "Ürün Garantiniz Başarıyla Kaydedilmiştir.", "Tamam");

                    await Navigation.PopAsync();
                }
            }
        }

        //Kurumsal
        private void chk_kurumsal_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is DevExpress.XamarinForms.Editors.CheckEdit checkEdit && checkEdit.Parent.Parent is StackLayout stack)
            {
                var siblings = stack.Children.Where(x => x != checkEdit);

                foreach (var sib in siblings)
                {
                    if (checkEdit.IsChecked != true)
                    {
                        sib.GetType().GetProperty("IsChecked").SetValue(sib, true);

                        ctn_bireysel.IsVisible = sib.ClassId == "chk_bireysel" ? true : false;
                        ctn_kurumsal.IsVisible = sib.ClassId == "chk_kurumsal" ? true : false;
                    }
                    else
                    {
                        sib.GetType().GetProperty("IsChecked").SetValue(sib, false);

                        ctn_bireysel.IsVisible = checkEdit.ClassId == "chk_bireysel" ? true : false;
                        ctn_kurumsal.IsVisible = checkEdit.ClassId == "chk_kurumsal" ? true : false;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as btn_scanner_Clicked, but the scanned text goes into txt_k_seri_no.
        /// </summary>
        private void btn_k_scanner_Clicked(object sender, EventArgs e)
        {
            var scanning = new ScanningViewModel();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var page = new ScannerPage();
                scanning.CropRatio = 75;
                page.BindingContext = scanning;
                page.Title = "Buraya Barkodu Getirin ...";
                await scanning.StartScanningAsync();
                page.HasCancel = false;
                page.OnScanResult = async (result) =>
                {
                    await scanning.StopScanningAsync();
                    await Navigation.PopAsync();
                    await DisplayAlert(result.Text, null, "Okutulan Seri Numarasını Onaylıyorum");

                    if (result != null)
                        txt_k_seri_no.Text = result.Text;
                };
                await Navigation.PushAsync(page);
            });
        }
        /// <summary>
        /// Same rule as cmb_alim_tipi_SelectionChanged, applied to the ctn_kurumsal form's platform
        /// picker and store-name field.
        /// </summary>
        private void cmb_k_alim_tipi_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_k_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
            {
                cmb_k_platformlar.IsVisible = selectedPurchase.Id == "1" ? true : false;
                txt_k_magaza_adi.IsVisible = selectedPurchase.Id == "2" ? true : false;
            }
        }

        /// <summary>
        /// Refills the ctn_kurumsal city list from the chosen country, leaving its district list
        /// untouched.
        /// </summary>
        private void cmb_k_ulkeler_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_k_ulkeler.SelectedItem is Models.Country selectedCountry)
                cmb_k_iller.ItemsSource = Models.Data.GetCities(selectedCountry.Id);
        }

        private void cmb_k_iller_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_k_iller.SelectedItem is Models.City selectedCity)
                cmb_k_ilceler.ItemsSource = Models.Data.GetDistricts(selectedCity.Id);
        }

        private void cmb_k_kullanim_alani_SelectionChanged(object sender, EventArgs e)
        {
            if (cmb_k_kullanim_alani.SelectedItem is Models.Usage selectedUsage)
                txt_k_plaka.IsVisible = selectedUsage.Id == "3" ? true : false;
        }

        /// <summary>
        /// Validates with IsKEmpty, then saves through SaveDCorporateWarrantyAsync with
        /// Customer_Type_Id 2. Otherwise it follows the same flow as btn_kaydet_Clicked, including
        /// doing nothing without a stored "UserId".
        /// </summary>
        private async void btn_k_kaydet_Clicked(object sender, EventArgs e)
        {
            // Boş Alan Denetimi
            if (await IsKEmpty()) return;

            if (Preferences.ContainsKey("UserId"))
            {
                // Servis Nesnesi Oluşturuluyor
                WarrantySaver serv = new WarrantySaver();
                if (cmb_k_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
                {
                    if (cmb_k_kullanim_alani.SelectedItem is Usage selectedUsage)
                    {
                        serv.NationalityId = cmb_k_ulkeler.SelectedItem is Models.Country selectedCountry ? Convert.ToInt32(selectedCountry.Id) : 1;
                        serv.Usage_Id = Convert.ToInt32(selectedUsage.Id);
                        serv.Purchase_Id = Convert.ToInt32(selectedPurchase.Id);
                        serv.User_Id = Convert.ToInt32(Preferences.Get("UserId", 0));
                        serv.Customer_Type_Id = 2;
                    }
                }


                // As in the other form, the serial text fills both TC_No and
                // ProductSerialGarantie.
                serv.TC_No = txt_k_seri_no.Text;
                serv.Store_Name = txt_k_magaza_adi.Text ?? string.Empty;
                serv.Store_City_Id = Convert.ToInt32(cmb_k_iller.SelectedValue);
                serv.Store_District_Id = Convert.ToInt32(cmb_k_ilceler.SelectedValue);
                serv.Store_Address = txt_k_adres.Text ?? string.Empty;
                serv.Store_Platform = cmb_k_platformlar.Text ?? string.Empty;
                serv.Store_Platform_Id = Convert.ToInt32(cmb_k_platformlar.SelectedValue);
                serv.ProductSerialGarantie = txt_k_seri_no.Text;
                serv.Plate = txt_k_plaka.Text ?? string.Empty;
                // txt_k_unvan fills both CustomerName and CustomerCompany. Email and phone are
                // likewise copied into both the customer and company fields, and CustomerLastName
                // is never set.
                serv.CustomerName = txt_k_unvan.Text;
                serv.CustomerCompany = txt_k_unvan.Text;
                serv.CustomerNumber = txt_k_telefon.Text;
                serv.CustomerEmail = txt_k_email.Text;
                serv.CompanyEmail = txt_k_email.Text;
                serv.CompanyPhone = txt_k_telefon.Text;
                serv.CompanyTax = txt_k_vergidairesi.Text;
                serv.CompanyTaxNumber = txt_k_vergino.Text;
                serv.Buying_Date = DateTime.Now.ToUniversalTime();

                // On a false result the page stays open and nothing is shown.
                if (await serv.SaveDCorporateWarrantyAsync())
                {
                    await App.Current.MainPage.DisplayAlert("Başarılı", "Ürün Garantiniz Başarıyla Kaydedilmiştir.", "Tamam");
                    await Navigation.PopAsync();
                }
            }
        }

        //Kontroller
        public async Task<bool> IsEmpty()
        {
            if (chk_bireysel.IsChecked == true)
            {
                if (string.IsNullOrEmpty(txt_adi.Text))
                {
                    txt_adi.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_soyadi.Text))
                {
                    txt_soyadi.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_email.Text))
                {
                    txt_email.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_telefon.Text))
                {
                    txt_telefon.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_seri_no.Text))
                {
                    txt_seri_no.ShowError();
                    return true;
                }
                // SelectedIndex -1 means no item is selected.
                if (cmb_alim_tipi.SelectedIndex == -1)
                {
                    cmb_alim_tipi.ShowError();
                    return true;
                }

                // Runs after the index check above, so a typed Purchase item is normally present
                // here.
                if (cmb_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
                {
                    // Id "1" requires a platform; any other Id, including "2", requires a store
                    // name.
                    if (selectedPurchase.Id == "1")
                    {
                        if (cmb_platformlar.SelectedIndex == -1)
                        {
                            cmb_platformlar.ShowError();
                            return true;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(txt_magaza_adi.Text))
                        {
                            txt_magaza_adi.ShowError();
                            return true;
                        }
                    }
                }

                // Country, city and district are checked in cascade order, so the first unset
                // level is the one flagged.
                if (cmb_ulkeler.SelectedIndex == -1)
                {
                    cmb_ulkeler.ShowError();
                    return true;
                }
                if (cmb_iller.SelectedIndex == -1)
                {
                    cmb_iller.ShowError();
                    return true;
                }
                if (cmb_ilceler.SelectedIndex == -1)
                {
                    cmb_ilceler.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_adres.Text))
                {
                    txt_adres.ShowError();
                    return true;
                }
                if (cmb_kullanim_alani.SelectedIndex == -1)
                {
                    cmb_kullanim_alani.ShowError();
                    return true;
                }

                // The plate is required only when the selected usage Id is "3".
                if (cmb_kullanim_alani.SelectedItem is Models.Usage selectedUsage)
                {
                    if (selectedUsage.Id == "3")
                        if (string.IsNullOrEmpty(txt_plaka.Text))
                        {
                            txt_plaka.ShowError();
                            return true;
                        }
                }

                // Reaching here means every required field passed, so the save may proceed.
                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Same early-return checks as IsEmpty for the ctn_kurumsal form, but with txt_k_unvan,
        /// txt_k_email, txt_k_vergidairesi, txt_k_vergino and txt_k_telefon in place of the name,
        /// surname, email and phone fields. It returns false when chk_kurumsal is unchecked.
        /// </summary>
        public async Task<bool> IsKEmpty()
        {
            if (chk_kurumsal.IsChecked == true)
            {
                if (string.IsNullOrEmpty(txt_k_unvan.Text))
                {
                    txt_k_unvan.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_email.Text))
                {
                    txt_k_email.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_vergidairesi.Text))
                {
                    txt_k_vergidairesi.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_vergino.Text))
                {
                    txt_k_vergino.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_telefon.Text))
                {
                    txt_k_telefon.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_seri_no.Text))
                {
                    txt_k_seri_no.ShowError();
                    return true;
                }
                if (cmb_k_alim_tipi.SelectedIndex == -1)
                {
                    cmb_k_alim_tipi.ShowError();
                    return true;
                }

                if (cmb_k_alim_tipi.SelectedItem is Models.Purchase selectedPurchase)
                {
                    // Id "1" requires a platform; any other Id requires a store name, matching
                    // cmb_k_alim_tipi_SelectionChanged.
                    if (selectedPurchase.Id == "1")
                    {
                        if (cmb_k_platformlar.SelectedIndex == -1)
                        {
                            cmb_k_platformlar.ShowError();
                            return true;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(txt_k_magaza_adi.Text))
                        {
                            txt_k_magaza_adi.ShowError();
                            return true;
                        }
                    }
                }

                if (cmb_k_ulkeler.SelectedIndex == -1)
                {
                    cmb_k_ulkeler.ShowError();
                    return true;
                }
                if (cmb_k_iller.SelectedIndex == -1)
                {
                    cmb_k_iller.ShowError();
                    return true;
                }
                if (cmb_k_ilceler.SelectedIndex == -1)
                {
                    cmb_k_ilceler.ShowError();
                    return true;
                }
                if (string.IsNullOrEmpty(txt_k_adres.Text))
                {
                    txt_k_adres.ShowError();
                    return true;
                }
                if (cmb_k_kullanim_alani.SelectedIndex == -1)
                {
                    cmb_k_kullanim_alani.ShowError();
                    return true;
                }

                // A plate is required only for usage Id "3".
                if (cmb_k_kullanim_alani.SelectedItem is Models.Usage selectedUsage)
                {
                    if (selectedUsage.Id == "3")
                        if (string.IsNullOrEmpty(txt_k_plaka.Text))
                        {
                            txt_k_plaka.ShowError();
                            return true;
                        }
                }

                return false;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Extension used by both validators to mark a DevExpress editor as invalid.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Only sets HasError to true; nothing on this page sets it back to false.
        /// </summary>
        public static void ShowError(this DevExpress.XamarinForms.Editors.EditBase edit)
        {
            edit.HasError = true;
        }
    }
}
