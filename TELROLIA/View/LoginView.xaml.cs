/*
 * Popup that asks for a numeric code before either closing the app or opening the configuration
 * page. The constructor flag picks the mode, and it sets the required code length and the label
 * text. Text changes enable the button only at that exact length. The click handler then checks
 * the code against the fixed value for the current mode and acts on it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TELROLIA.Interface;
using TELROLIA.Service;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : Xamarin.CommunityToolkit.UI.Views.Popup
    {
        /// <summary>
        /// Set once in the constructor and read by every handler to choose between the exit and
        /// setup behaviour.
        /// </summary>
        readonly bool _exit;

        /// <summary>
        /// When exit is true the popup guards app exit, otherwise the setup screen.
        /// </summary>
        public LoginView(bool exit)
        {
            InitializeComponent();

            _exit = exit;

            if (_exit)
            {
                Message_Label.Text = "برای خروج لطفا رمز عبور را وارد کنید";
                Login.Text         = "خروج";
                // MaxLength matches the length that PasswordValidation requires, so the entry
                // cannot grow past the only length that enables Login.
                Password_Entry.MaxLength = 3;
            }
            else
            {
                Password_Entry.MaxLength = 6;
            }
        }

        private void Password_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Login stays disabled until the text has exactly the required length, so CheckPassword
            // only sees full-length input.
            if (PasswordValidation(Password_Entry.Text))
            {
                Login.IsEnabled = true;
            }
            else
            {
                Login.IsEnabled = false;
            }
        }

        [Obsolete]
        private async void Login_Clicked(object sender, EventArgs e)
        {
            if (_exit)
            {
                if (CheckPassword(Password_Entry.Text))
                {
                    // The popup is dismissed with no result before the platform close service
                    // runs.
                    Dismiss(null);

                    DependencyService.Get<ICloseApp>().CloseApp();
                }
                else
                {
                    await Toast.ShowToast("رمز عبور اشتباه است", 2, sender);
                }
            }
            else
            {
                if (CheckPassword(Password_Entry.Text))
                {
                    Dismiss(null);

                    // In setup mode a correct code closes the popup first and then pushes the
                    // configuration page on the app's navigation stack.
                    await App.Navigation.PushAsync(new ConfigView());
                }
                else
                {
                    await Toast.ShowToast("رمز عبور اشتباه است", 2, sender);
                }
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            Dismiss(null);
        }

        /// <summary>
        /// Requires an exact length: 3 characters in exit mode and 6 otherwise, so a 5-character
        /// code in setup mode keeps Login disabled.
        /// </summary>
        internal bool PasswordValidation(string password)
        {
            if (_exit)
            {
                if (password.Length.Equals(3))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (password.Length.Equals(6))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the whole text with one fixed code for the current mode, and nothing else is
        /// accepted.
        /// </summary>
        internal bool CheckPassword(string password)
        {
            if (_exit)
            {
                if (password.Equals("217"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }


            if (password.Equals("217882"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
