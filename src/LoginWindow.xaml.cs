/*
 * Keeps the main window behind a username and password check against an in-memory account list. A
 * successful login is remembered in a key file under the user's application-data folder, so a
 * later start can skip the form. The constructor fills the list and sets keyFilePath before the
 * Loaded handler runs TryAutoLogin, which needs that path. A manual login verifies the pair,
 * writes "username:password" Base64-encoded to the key file, then opens MainWindow and closes this
 * window. Auto-login reads the file back the same way and deletes it when it doesn't give a
 * matching pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;

namespace RenviVia
{
    public partial class LoginWindow : Window
    {
        public string RenviViaDataFilePath { get; private set; }

        /// <summary>
        /// This list is the only thing VerifyCredentials checks, and InitializeAccounts fills it
        /// once in the constructor.
        /// </summary>
        private List<Account> accounts = new List<Account>();
        /// <summary>
        /// Null until CreateRenviViaFolder runs, so that call must come before anything that reads
        /// or writes the key file.
        /// </summary>
        private string keyFilePath;
        private const string RenviViaFolderName = "RenviViaData";

        public LoginWindow()
        {
            InitializeComponent();
            InitializeAccounts();
            CreateRenviViaFolder();
            // Deferred to Loaded, which runs after the constructor has set keyFilePath.
            Loaded += (sender, e) => TryAutoLogin();
        }

        private void InitializeAccounts()
        {
            accounts.Add(new Account { Username = "demo_user", Password = "CHANGE_ME" });
        }

        private void CreateRenviViaFolder()
        {
            string renviViaPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), RenviViaFolderName);
            if (!Directory.Exists(renviViaPath))
            {
                Directory.CreateDirectory(renviViaPath);
            }

            keyFilePath = Path.Combine(renviViaPath, "login.key");
        }

        private async void Login_Click(object sender, RoutedEventArgs e)
        {
            var username = txtUsername.Text;
            var password = txtPassword.Password;

            if (await VerifyCredentials(username, password))
            {
                // The pair is written only after it matched, so the key file always holds
                // credentials that were valid when saved.
                SaveKey(username, password);
                OpenMainWindow();
            }
            else
            {
                MessageBox.Show("Invalid username or password. Please try again.");
            }
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality and returns true at the first matching
        /// account, or false for an empty list. It contains no await, so it completes
        /// synchronously.
        /// </summary>
        private async Task<bool> VerifyCredentials(string username, string password)
        {
            try
            {
                foreach (var account in accounts)
                {
                    if (account.Username == username && account.Password == password)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occurred: " + ex.Message);
                return false;
            }
        }

        private void OpenMainWindow()
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
            // MainWindow is shown before this window closes, so the two steps run in that order on
            // both the manual and the automatic path.
            Close(); // Close the login window
        }

        private async void TryAutoLogin()
        {
            string renviViaPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), RenviViaFolderName);
            if (!Directory.Exists(renviViaPath))
            {
                Directory.CreateDirectory(renviViaPath);
            }
            
            if (File.Exists(keyFilePath))
            {
                var encodedKey = File.ReadAllText(keyFilePath);
                // "demo_user:pw" splits into two parts and is checked. A password containing ':'
                // gives three parts, and an undecodable file gives an empty string, which splits
                // into one part; either way the check fails and the file is deleted.
                var credentials = DecodeKey(encodedKey).Split(':');

                if (credentials.Length == 2)
                {
                    var username = credentials[0];
                    var password = credentials[1];

                    if (await VerifyCredentials(username, password))
                    {
                        OpenMainWindow();
                        return;
                    }
                }

                // Delete the login.key file if it holds no valid credentials
                File.Delete(keyFilePath);
            }
        }

        private void SaveKey(string username, string password)
        {
            // For example, "a:b" is stored as "YTpi", which DecodeKey turns back into "a:b".
            var encodedKey = EncodeKey(username + ":" + password);
            File.WriteAllText(keyFilePath, encodedKey);
        }

        private string EncodeKey(string key)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(key));
        }

        private string DecodeKey(string key)
        {
            try
            {
                return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(key));
            }
            catch (FormatException)
            {
                // Not Base64: no valid credentials, so the key file gets deleted
                return string.Empty;
            }
        }

        /// <summary>
        /// Hands the link's absolute URI to a new process, and marks the event handled so the
        /// window doesn't try to navigate itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }

    /// <summary>
    /// Holds a plain username and password pair, matched field by field in VerifyCredentials.
    /// </summary>
    public class Account
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
