/*
 * Main window: Start builds a LogickForm with the chosen end date and runs its StartSimulation on
 * a background thread. The simulation reports back through the public update methods, and each one
 * runs its work on the window's thread through OnWindowThread. UpdateRooms reloads the rooms list
 * from the GetRooms stored procedure; the constructor calls it once, so the list is filled before
 * any run.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace WindowsFormsApp1
{
    // The main window: the simulation's end date and start, its progress and date, the rooms and the log.
    public class Timer : MaterialForm
    {
        private DateTimePicker endDatePicker;
        private Button startButton;
        private Label dateLabel;
        private ProgressBar progressBar;
        private ListView roomsList;
        private ListView logList;

        public Timer()
        {
            InitializeComponent();
            UpdateRooms();
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            var timer = this;
            // In a class, this cannot be passed by ref, so it is first copied into a local.
            var logick = new LogickForm(ref timer, endDatePicker.Value);
            // Each click starts a separate thread with its own LogickForm. Because the thread is a
            // background thread, it does not keep the process alive once the window closes.
            new Thread(logick.StartSimulation) { IsBackground = true }.Start();
        }

        // The simulation calls these from its own thread: each does its work on the window's.
        private void OnWindowThread(Action action)
        {
            // Invoke blocks the simulation thread until the action has run on the window thread.
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }

        /// <summary>
        /// The value must lie within the bar's Minimum and Maximum (0 to 100 by default), or the
        /// ProgressBar throws.
        /// </summary>
        public void UpdateProgressBar(int value) => OnWindowThread(() => progressBar.Value = value);

        public void UpdateDate(DateTime date) => OnWindowThread(() => dateLabel.Text = date.ToString());

        public void AddLog(ListViewItem item) => OnWindowThread(() => logList.Items.Add(item));

        /// <summary>
        /// Returns a reference to the field itself, not a copy of the ListView reference.
        /// </summary>
        public ref ListView getLogList() => ref logList;

        public void UpdateRooms() => OnWindowThread(() =>
        {
            // The list is cleared first, so each call shows only the rows of the current query.
            roomsList.Items.Clear();
            using (var connection = new SqlConnection(LogickForm.connectionString))
            {
                connection.Open();
                var command = new SqlCommand("GetRooms", connection) { CommandType = System.Data.CommandType.StoredProcedure };
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Column 0 is the room number as an int; columns 1 and 2 are the type and
                    // state strings shown beside it.
                    var item = new ListViewItem(reader.GetInt32(0).ToString());
                    item.SubItems.Add(reader.GetString(1));
                    item.SubItems.Add(reader.GetString(2));
                    roomsList.Items.Add(item);
                }
            }
        });

        private void InitializeComponent()
        {
            this.endDatePicker = new DateTimePicker();
            this.startButton = new Button();
            this.dateLabel = new Label();
            this.progressBar = new ProgressBar();
            this.roomsList = new ListView();
            this.logList = new ListView();
            this.SuspendLayout();
            this.endDatePicker.Location = new System.Drawing.Point(12, 12);
            this.endDatePicker.Name = "endDatePicker";
            this.endDatePicker.Size = new System.Drawing.Size(200, 20);
            this.startButton.Location = new System.Drawing.Point(224, 10);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(80, 24);
            this.startButton.Text = "Start";
            this.startButton.Click += new EventHandler(this.startButton_Click);
            this.dateLabel.AutoSize = true;
            this.dateLabel.Location = new System.Drawing.Point(320, 15);
            this.dateLabel.Name = "dateLabel";
            this.progressBar.Location = new System.Drawing.Point(12, 44);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(776, 23);
            this.roomsList.Columns.Add("Room", 60);
            this.roomsList.Columns.Add("Type", 130);
            this.roomsList.Columns.Add("State", 80);
            this.roomsList.Location = new System.Drawing.Point(12, 76);
            this.roomsList.Name = "roomsList";
            this.roomsList.Size = new System.Drawing.Size(300, 362);
            this.roomsList.View = View.Details;
            this.logList.Columns.Add("Client", 220);
            this.logList.Columns.Add("Room", 80);
            this.logList.Columns.Add("Action", 120);
            this.logList.Location = new System.Drawing.Point(324, 76);
            this.logList.Name = "logList";
            this.logList.Size = new System.Drawing.Size(464, 362);
            this.logList.View = View.Details;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.AddRange(new Control[] { this.endDatePicker, this.startButton, this.dateLabel, this.progressBar, this.roomsList, this.logList });
            this.Name = "Timer";
            this.Text = "Hotel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
