/*
 * Converts text to and from Base64 in one window. Encoding writes the Base64 form of the input's
 * UTF-8 bytes, and decoding reverses it. Both buttons read only the input box and overwrite the
 * output box. A failure, such as input that isn't valid Base64, appears in the output box instead
 * of a dialog.
 */
using System;
using System.Text;
using System.Windows;

namespace RenviVia
{
    public partial class Base64DecoderEncoderWindow : Window
    {
        public Base64DecoderEncoderWindow()
        {
            InitializeComponent();
        }
        
        // Handle encode button click
        private void EncodeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Encode input text to Base64
                byte[] inputBytes = Encoding.UTF8.GetBytes(InputTextBox.Text);
                // For example, "hi" gives the bytes 0x68 0x69, which become "aGk=", with one pad
                // character because two bytes fill less than a 3-byte group.
                OutputTextBox.Text = Convert.ToBase64String(inputBytes);
            }
            catch (Exception ex)
            {
                OutputTextBox.Text = "Error encoding: " + ex.Message;
            }
        }

        // Handle decode button click
        private void DecodeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Decode input text from Base64
                byte[] base64Bytes = Convert.FromBase64String(InputTextBox.Text);
                // UTF-8 decoding doesn't throw on byte sequences that aren't valid; it replaces
                // them with U+FFFD, so only bad Base64 reaches the catch.
                OutputTextBox.Text = Encoding.UTF8.GetString(base64Bytes);
            }
            catch (Exception ex)
            {
                OutputTextBox.Text = "Error decoding: " + ex.Message;
            }
        }
    }
}
