/*
 * A small WPF window that keeps polling a text file while it runs and shows five status lines
 * derived from its contents. Pressing Init sets boolRunning and starts the BackgroundWorker, whose
 * DoWork waits a second and loads the file's trimmed lines into aryTextValues. RunWorkerCompleted
 * then runs on the UI thread, reads fixed slots of that array, fills txtLine1 to txtLine5, and
 * starts the worker again while btnInit stays disabled. This forms a loop of one pass at a time,
 * which Pause or Exit ends by clearing boolRunning.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Threading;
using System.Globalization;

namespace InformationConsole
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A single worker is reused for every pass, so RunWorkerAsync must only be called when the
        /// previous pass has finished.
        /// </summary>
        private readonly BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Slot n holds line n of the file, trimmed; the completed handler reads slots 50 to 57,
        /// 81, 82, 83 and 94.
        /// </summary>
        public String[] aryTextValues = new String[100];
        /// <summary>
        /// Shared between the UI thread and the worker thread; it decides both whether a pass reads
        /// the file and whether another pass is started.
        /// </summary>
        public Boolean boolRunning = false;

        public MainWindow()
        {
            InitializeComponent();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.WorkerSupportsCancellation = true;
            // The lines start blank until the first pass completes.
            txtLine1.Text="";
            txtLine2.Text="";
            txtLine3.Text="";
            txtLine4.Text="";
            txtLine5.Text="";
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // This delay sets the polling interval to roughly one second per pass.
            Thread.Sleep(1000);
            if (boolRunning == true)
            {
                using (StreamReader sr = new StreamReader(@"C:\sw3dg\EvochronMercenary\savedata.txt"))
                {
                    for (int x = 0; sr.Peek() > -1; x++)
                    {
                        // Reading continues until Peek reports the end of the stream, so each line
                        // fills the next slot in order.
                        aryTextValues[x] = sr.ReadLine().Trim();
                    }
                }
            }
            else
            {
                // The pass still completes, and because boolRunning is false the completed handler
                // blanks the lines and does not restart.
                bw.CancelAsync();
            }
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is set when DoWork threw, for instance while opening or reading the file.
            if (boolRunning == true && e.Error == null)
            {
                // sets up variables and safe mode checks
                Double sectorsPerJump = 0.00;
                Double expenditurePerJump = 0.00;
                Double numberJumps = 0.00;
                if (aryTextValues[83] == "1") { txtLine1.Foreground = Brushes.Cyan; txtLine1.Text = "Inertial mode activated ... as expected."; } else { txtLine1.Foreground = Brushes.Red; txtLine1.Text = "IDS is engaged! Computations will be inaccurate!"; }
                if (aryTextValues[81] == "-5S/5W") { txtLine2.Foreground = Brushes.Cyan; txtLine2.Text = "Energy bias set to -5S/5W ... looking good."; } else { txtLine2.Foreground = Brushes.Red; txtLine2.Text = "Energy bias not at -5S/5W ... ETE is borked!"; }

                // determines if the FTL drive is a Mantis Jump Drive or a Fulcrum
                Boolean jumpValid = false;
                // Every slot from 50 to 57 is checked, so if several hold a known drive name, the
                // last one wins; with no match, jumpValid stays false and no estimates are shown.
                for (int x = 50; x < 58; x++)
                {
                    switch (aryTextValues[x])
                    {
                        case "Mantis Jump Drive":
                            sectorsPerJump = 38.990761;
                            expenditurePerJump = 39.143333;
                            jumpValid = true;
                            break;
                        case "Fulcrum Drive C5":
                            sectorsPerJump = 19.639794;
                            expenditurePerJump = 19.768439;
                            jumpValid = true;
                            break;
                        case "Fulcrum Drive C4":
                            sectorsPerJump = 16.019498;
                            expenditurePerJump = 16.135822;
                            jumpValid = true;
                            break;
                        case "Fulcrum Drive C3":
                            sectorsPerJump = 11.875259;
                            expenditurePerJump = 11.916839;
                            jumpValid = true;
                            break;
                        case "Fulcrum Drive C2":
                            sectorsPerJump = 7.964197;
                            expenditurePerJump = 7.997451;
                            jumpValid = true;
                            break;
                    }
                }

                // parses the range target string into something useful
                int xLoop = (aryTextValues[82] ?? "").Length;
                Boolean jumpInputValid = false;
                // Each "S" in slot 82 triggers parsing of the text before it; for "25.5S" the
                // prefix "25.5" gives 25.5.
                for (int x = 0; x < xLoop; x++)
                {
                    if (aryTextValues[82].Substring(x, 1) == "S")
                    {
                        Double jumpNumber = Convert.ToDouble(aryTextValues[82].Substring(0, x), CultureInfo.InvariantCulture);
                        // Values of 1 or less count as no input and lead to the cleared lines and
                        // beep below.
                        if (jumpNumber > 1) { jumpInputValid = true; }
                        if (jumpNumber > 10)
                        {
                            txtLine3.Text = "Range to destination is: " + jumpNumber + " sectors";
                            if (jumpValid == true)
                            {
                                // With "100S" and Fulcrum Drive C5, 100 / 19.639794 ≈ 5.09 jumps,
                                // shown as 5 minutes; fuel is 5.09 × 19.768439 ≈ 100.65, shown as
                                // 101, with variance 1.3% ≈ 1.31, shown as 1.
                                numberJumps = jumpNumber / sectorsPerJump;
                                Double totalExpenditure = numberJumps * expenditurePerJump;
                                Double variance = totalExpenditure * 0.013;
                                if (Math.Round(numberJumps) > 0) { txtLine4.Text = "Estimated Time Enroute: " + Math.Round(numberJumps) + " minutes"; }
                                else { txtLine4.Text = "Estimated Time Enroute: Less than 1 minute"; }
                                txtLine5.Text = "Fuel Consumption: " + Math.Round(totalExpenditure) + " +/- " + Math.Round(variance) + " units";
                            }
                        }
                        else
                        {
                            // Short ranges only replace the range line when slot 94 parses below
                            // 10000; otherwise the previous text remains.
                            if (jumpNumber <= 10 && Convert.ToDouble(aryTextValues[94], CultureInfo.InvariantCulture) < 10000)
                            {
                                txtLine3.Text = "Range to jump point is: " + jumpNumber + " sectors";
                                txtLine4.Text = "";
                                txtLine5.Text = "";
                            }
                        }
                    }
                }
                if (jumpInputValid == false)
                {
                    txtLine3.Text = "";
                    txtLine4.Text = "";
                    txtLine5.Text = "";
                    Console.Beep();
                }
                // A disabled Init button means the user has not paused, so the next pass is queued
                // here.
                if (btnInit.IsEnabled == false)
                {
                    bw.RunWorkerAsync();
                }

            }
            else
            {
                txtLine1.Text = "";
                txtLine2.Text = "";
                txtLine3.Text = "";
                txtLine4.Text = "";
                txtLine5.Text = "";
                // A failed read, for example while the game holds the file, leaves the lines
                // blank and tries again on the next pass.
                if (boolRunning == true) { bw.RunWorkerAsync(); }
            }
        }

        private void btnInit_Click(object sender, RoutedEventArgs e)
        {
            this.btnInit.IsEnabled = false;
            boolRunning = true;
            // After a quick Pause and Init during a pass, that pass's completion restarts the loop
            // by itself, and a second RunWorkerAsync on a busy worker would throw.
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            this.btnInit.IsEnabled = true;
            // The current pass still finishes; its completion sees boolRunning false and stops the
            // loop.
            boolRunning = false;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            boolRunning = false;
            this.Close();
        }

        private void window_MoveWindow(object sender, RoutedEventArgs e)
        {
            this.DragMove();
        }

        private void btnOpacityPlus_Click(object sender, RoutedEventArgs e)
        {
            if (this.Opacity < 1) this.Opacity = this.Opacity + 0.1;
        }

        private void btnOpacityMinus_Click(object sender, RoutedEventArgs e)
        {
            // The 0.19 threshold stops the steps at about 0.1, so the window never becomes fully
            // transparent.
            if (this.Opacity > 0.19) this.Opacity = this.Opacity - 0.1;
        }
    }
}
