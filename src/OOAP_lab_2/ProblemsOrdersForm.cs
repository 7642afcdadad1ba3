/*
 * Shows one upgrade offer and, if the user accepts it, writes the customer and the offered order
 * to the database, adds a row to the main window's log and counts the order. Before calling
 * AddToForm, the caller sets Customer and Order (the offer); AddToForm then fills the labels from
 * those fields and from the asked order. Showing the form and filling it can be called from
 * another thread, because both hand themselves over to the form's thread. Accepting or refusing
 * only hides the form, so the same instance can show the next offer.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace WindowsFormsApp1
{
    // Offers a customer whose room type is taken the next better free type at 15% off.
    public class ProblemsOrdersForm : MaterialForm
    {
        /// <summary>
        /// Both must be set before AddToForm or Accept runs. Order is the offer, so its room and
        /// ordersType are what get booked.
        /// </summary>
        public LogickForm.Customer Customer;
        public LogickForm.Order Order;
        private ListView log;

        private Label customerLabel;
        private Label askedLabel;
        private Label offerLabel;
        private Button acceptButton;
        private Button refuseButton;

        /// <summary>
        /// The ref is only read here: the field keeps the same ListView object, not a reference to
        /// the caller's variable.
        /// </summary>
        public ProblemsOrdersForm(ref ListView log)
        {
            InitializeComponent();
            this.log = log;
        }

        // The simulation shows the form and fills it from its own thread: both are done on the form's.
        // LogickForm shows it first only to make its handle and hides it at once; under X11 a window
        // manager may map it after the hide, so that first show only makes the handle.
        protected override void SetVisibleCore(bool value)
        {
            // The first Show before a handle exists only creates the handle and leaves the form
            // hidden. A later call from another thread re-enters through Invoke, finds
            // InvokeRequired false on the form's thread, and reaches the base.
            if (value && !IsHandleCreated)
                CreateHandle();
            else if (InvokeRequired)
                Invoke(new Action(() => SetVisibleCore(value)));
            else
                base.SetVisibleCore(value);
        }

        public void AddToForm(LogickForm.Order asked)
        {
            // Invoke blocks the calling thread until the labels are set, so the offer is on screen
            // before that caller goes on.
            if (InvokeRequired)
            {
                Invoke(new Action(() => AddToForm(asked)));
                return;
            }
            // Carriage returns in the customer's text become line feeds so the label breaks lines
            // there.
            customerLabel.Text = Customer.ToString().Replace('\r', '\n');
            askedLabel.Text = "Asked:\n" + Describe(asked);
            offerLabel.Text = "Offer:\n" + Describe(Order) + "\nRoom: " + Order.room;
        }

        /// <summary>
        /// Gives three lines: room type, stay from Begin to End, and price.
        /// </summary>
        private static string Describe(LogickForm.Order order)
        {
            return $"{order.roomType}\n{order.Begin} - {order.End}\nPrice: {order.Price}";
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // The connection is disposed at the end of the using block even when a command throws.
            // In that case the exception propagates, no log row is added, the counter is unchanged
            // and the form stays visible.
            using (var connection = new SqlConnection(LogickForm.connectionString))
            {
                connection.Open();
                var command = new SqlCommand("AddCustomer", connection)
                {
                    Parameters =
                        {
                            new SqlParameter("@name", Customer.name),
                            new SqlParameter("@sername", Customer.sername),
                            new SqlParameter("@patronymic", Customer.patronymic),
                            new SqlParameter("@dateOfBirth", Customer.dateOfBirth),
                            new SqlParameter("@pasportNumber", Customer.pasportNumber)
                        },
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                command.ExecuteNonQuery();

                // This must run after AddCustomer: the order needs the customer's database id,
                // looked up by passport number.
                command = new SqlCommand("FindCustomer", connection) { CommandType = System.Data.CommandType.StoredProcedure };
                command.Parameters.Add(new SqlParameter("@pasportNumber", Customer.pasportNumber));
                // Overwrites Order.customer with the looked-up id. The cast needs an int result,
                // so a null or differently typed result makes it throw.
                Order.customer = (int)command.ExecuteScalar();

                command = new SqlCommand("AddOrder", connection) { CommandType = System.Data.CommandType.StoredProcedure };
                command.Parameters.Add(new SqlParameter("@registrationDate", Order.Begin));
                command.Parameters.Add(new SqlParameter("@exitDate", Order.End));
                // The state is sent as the enum's integer value.
                command.Parameters.Add(new SqlParameter("@state", (int)Order.ordersType));
                command.Parameters.Add(new SqlParameter("@room", Order.room));
                command.Parameters.Add(new SqlParameter("@customer", Order.customer));
                command.ExecuteNonQuery();
            }

            // The columns match the main window's log: "surname name", room, then the ordersType
            // name as the action.
            var item = new ListViewItem(Customer.sername + " " + Customer.name);
            item.SubItems.Add(Order.room.ToString());
            item.SubItems.Add(Order.ordersType.ToString());
            log.Items.Add(item);
            // This static counter is raised only here, on accept, and not on refuse.
            LogickForm.newOrdersCount++;
            Hide();
        }

        private void refuseButton_Click(object sender, EventArgs e)
        {
            // Refusing writes nothing; Customer and Order stay set until the caller replaces them.
            Hide();
        }

        // The simulation shows this form again for the next offer: closing it only hides it.
        private void ProblemsOrdersForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close started by the user is cancelled. Closes for other reasons still go
            // through, though Hide runs either way.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
        }

        private void InitializeComponent()
        {
            this.customerLabel = new Label();
            this.askedLabel = new Label();
            this.offerLabel = new Label();
            this.acceptButton = new Button();
            this.refuseButton = new Button();
            this.SuspendLayout();
            this.customerLabel.Location = new System.Drawing.Point(12, 12);
            this.customerLabel.Name = "customerLabel";
            this.customerLabel.Size = new System.Drawing.Size(536, 60);
            this.askedLabel.Location = new System.Drawing.Point(12, 80);
            this.askedLabel.Name = "askedLabel";
            this.askedLabel.Size = new System.Drawing.Size(260, 80);
            this.offerLabel.Location = new System.Drawing.Point(288, 80);
            this.offerLabel.Name = "offerLabel";
            this.offerLabel.Size = new System.Drawing.Size(260, 80);
            this.acceptButton.Location = new System.Drawing.Point(12, 170);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(80, 24);
            this.acceptButton.Text = "Accept";
            this.acceptButton.Click += new EventHandler(this.acceptButton_Click);
            this.refuseButton.Location = new System.Drawing.Point(100, 170);
            this.refuseButton.Name = "refuseButton";
            this.refuseButton.Size = new System.Drawing.Size(80, 24);
            this.refuseButton.Text = "Refuse";
            this.refuseButton.Click += new EventHandler(this.refuseButton_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 206);
            this.Controls.AddRange(new Control[] { this.customerLabel, this.askedLabel, this.offerLabel, this.acceptButton, this.refuseButton });
            this.Name = "ProblemsOrdersForm";
            this.Text = "Problem order";
            this.FormClosing += new FormClosingEventHandler(this.ProblemsOrdersForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
