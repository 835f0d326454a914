/*
 * Login window: clicking the login button saves the typed email and password under
 * Constants.keychainServiceName with LocalComputer persistence, awaits
 * Account.loginAutomaticallyAsync, then closes the window.
 */
using System;
using System.Text.Json;

using System.Windows;
using System.Windows.Controls;

namespace ZalnoNo
{
    public partial class LoginAccount : Window
    {
        public LoginAccount()
        {
            InitializeComponent();
        }

        private async void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            Account currentAccount = new Account();

            CredentialUtil.SetCredentials(Constants.keychainServiceName, textAccountEmail.Text, textAccountPassword.Password, CredentialManagement.PersistanceType.LocalComputer);

            await currentAccount.loginAutomaticallyAsync();

            this.Close();
        }
    }
}
