/*
 * Shows the connection, evaluation, RF and bootloader state of the System/Transmitter, and turns
 * button clicks into calls on the static Application and EvaluationControl. Each action changes
 * that shared state and then redraws from it through Refresh or ShowRFState. The page keeps no
 * copy of its own, so a new page shows the results of earlier evaluations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using sheep.src.Control;

namespace sheep.src.Windows
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        public MainPage()
        {
            InitializeComponent();
            Refresh();
        }

        /// <summary>
        /// Rebuilds every displayed value from the static state. The list box is cleared first so
        /// that repeated refreshes do not pile up entries.
        /// </summary>
        private void Refresh()
        {
            evaluateButton.Content = EvaluationControl.evaluatorButtonLabel;
            evaluatorStatusLabel.Content = EvaluationControl.evaluatorStatusLabel;
            racksListBox.Items.Clear();
            foreach (KeyValuePair<int, RackInfo> rack in EvaluationControl.rackInfoMap)
            {
                racksListBox.Items.Add("Rack " + rack.Key + "\t" + rack.Value);
            }
            progressLogTextBox.Text = ProgressControl.GetRackEvaluatorProgressLog();
            fullLogTextBox.Text = ProgressControl.GetRackEvaluatorProgressFullLog();
            ShowRFState();
        }

        private void ShowRFState()
        {
            // IsRFOn is asked only while logged in. Here -1 stands for no login, and any value
            // other than 1 or 0 shows as unknown.
            int rfOn = Application.IsLoggedIn() ? Application.IsRFOn() : -1;
            rfStateLabel.Content = "RF " + (rfOn == 1 ? "on" : rfOn == 0 ? "off" : "unknown");
        }

        private bool CheckLoggedIn()
        {
            if (!Application.IsLoggedIn())
            {
                MessageBox.Show("Log in to the System/Transmitter first.");
            }
            return Application.IsLoggedIn();
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (!int.TryParse(portTextBox.Text, out int port))
            {
                MessageBox.Show("The port must be a number.");
                return;
            }
            try
            {
                Application.Connect(hostTextBox.Text, port);
                // A refused login closes the connection that Connect opened, so the page is not
                // left connected but logged out.
                if (!Application.Login(usernameTextBox.Text, passwordBox.Password))
                {
                    Application.Disconnect();
                    MessageBox.Show("The login was refused.");
                }
            }
            catch (Exception ex)
            {
                // Any exception from Connect or Login is reported after disconnecting. Refresh
                // below runs in both outcomes, but not after an unparsable port, which returns
                // first.
                Application.Disconnect();
                MessageBox.Show("The connection to " + hostTextBox.Text + ":" + port + " failed: " + ex.Message);
            }
            Refresh();
        }

        private void LogoutButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Logout();
            Refresh();
        }

        private void EvaluateButton_Click(object sender, RoutedEventArgs e)
        {
            EvaluationControl.Evaluate();
            Refresh();
        }

        private void RFButton_Click(object sender, RoutedEventArgs e)
        {
            if (CheckLoggedIn())
            {
                // One handler serves both RF buttons: the on button asks for true and any other
                // sender for false. The label is read again afterwards whether or not the call was
                // accepted.
                if (!Application.ToggleRF(sender == rfOnButton))
                {
                    MessageBox.Show("The System/Transmitter refused to turn RF " + (sender == rfOnButton ? "on." : "off."));
                }
                ShowRFState();
            }
        }

        private void BootloaderButton_Click(object sender, RoutedEventArgs e)
        {
            if (!int.TryParse(rackNumTextBox.Text, out int rackNum))
            {
                MessageBox.Show("The rack number must be a number.");
            }
            else if (CheckLoggedIn())
            {
                // One handler serves both bootloader buttons. The label comes from reading the
                // mode back rather than from the put or take call: 1 means in, 0 means not in, and
                // anything else shows as unknown.
                if (sender == enterBootloaderButton)
                {
                    Application.PutRackInBootloaderMode(rackNum);
                }
                else
                {
                    Application.TakeRackOutOfBootloaderMode(rackNum);
                }
                int inBootloaderMode = Application.CheckIfRackInBootloaderMode(rackNum);
                bootloaderStateLabel.Content = "Rack " + rackNum + (inBootloaderMode == 1 ? " in bootloader mode" : inBootloaderMode == 0 ? " not in bootloader mode" : ": bootloader mode unknown");
            }
        }

        private void NomenclatureButton_Click(object sender, RoutedEventArgs e)
        {
            if (CheckLoggedIn())
            {
                // Shows the text form of whatever response GetNomenclature returns.
                nomenclatureTextBox.Text = Application.GetNomenclature().ToString();
            }
        }
    }
}
