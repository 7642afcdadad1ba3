/*
 * Runs a hotel booking simulation against a SQL Server database and writes a Word report about it.
 * Simulation first records active order and customer counts from stored procedures. It then steps
 * from now to the end date in four-hour ticks; each tick updates the progress display, logs guests
 * whose stay ends that day, and tries to place one random order. When no room of the ordered type
 * is free, UpdateData looks for a higher type, and the upgraded offer is handed to a
 * ProblemsOrdersForm while the loop waits until that form is hidden. Placed orders go through
 * AddToDB, and after the loop MakeWord fills a template with the counts and the log.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using MaterialSkin.Controls;

namespace WindowsFormsApp1
{
    /// <summary>
    /// A form with no controls of its own; it holds the simulation state and the name tables that
    /// MakeCustomer draws from.
    /// </summary>
    public class LogickForm : MaterialForm
    {

        /// <summary>
        /// Male first names; MakeCustomer pairs these with a surname left unchanged.
        /// </summary>
        private string[] nameMale = {"Alexander", "Alex", "Andrew", "Artem", "Victor", "Daniel", "Dmitry", "Egor",
                "Ilya", "Cyril", "Maxim", "Mark", "Michael", "Roman", "Stepan", "Timothy", "Yaroslav" };

        /// <summary>
        /// Copied from Program.connectionString when the type initializes; every stored-procedure
        /// call here opens its own connection with it.
        /// </summary>
        public static string connectionString = Program.connectionString;
        /// <summary>
        /// Female first names; for these MakeCustomer appends "a" to the surname, so Smirnov
        /// becomes Smirnova.
        /// </summary>
        private string[] nameFemail = { "Alexandra", "Alice", "Anastasia", "Anna", "Arina", "Valeria",
            "Varvara", "Veronica", "Victoria", "Daria", "Eva", "Catherine", "Elizabeth", "Kira",
            "Margarita", "Maria", "Polina", "Sofia", "Taisia", "Ulyana"};

        private string[] sername = { "Smirnov", "Ivanov", "Kuznetsov", "Popov", "Sokolov", "Lebedev", "Kozlov", "Novikov", "Morozov", "Petrov", "Volkov",
            "Vasilyev", "Solovyov", "Zaytsev", "Pavlov", "Semyonov", "Golubev", "Vinogradov", "Bogdanov", "Vorobyov",
            "Fedorov", "Mikhailov", "Belyaev", "Tarasov", "Belov", "Mosquitoes", "Eagles", "Kiselev", "Makarov", "Andreev", "Kovalev", "Ilyin", "Gusev",
            "Titov", "Kuzmin", "Kudryavtsev", "Sheep", "Alekseev", "Kulikov", "Stepanov", "Yakovlev", "Sorokin", "Sergeev", "Novels", "Zakharov",
            "Borisov", "Queens", "Gerasimov", "Alexey", "Grigoriev"};

        /// <summary>
        /// Picked for both genders, whatever the first name.
        /// </summary>
        private string[] patronymics = {"Alexandrovich", "Alekseevich", "Anatolyevich", "Andreevich", "Antonovich", "Arkadievich", "Bedrosovich", "Bogdanovich", "Borisovich", "Valentinovich",
            "Valerievich", "Vasilyevich", "Viktorovich", "Vitalyevich", "Vladimirovich", "Volfovich", "Georgievich", "Grigorievich"};

        /// <summary>
        /// Static, so it is not reset when a new LogickForm is created; AddToDB increments it once
        /// per stored order and Simulation copies it into counts[4].
        /// </summary>
        public static int newOrdersCount = 0;
        /// <summary>
        /// Report figures: 0 and 1 are active orders and customers before the run, 2 and 3 the same
        /// after it, 4 the orders added, 5 the number of ticks processed; MakeWord reads all six.
        /// </summary>
        private int[] counts = new int[6];

        /// <summary>
        /// Data holder for a generated guest; AddToDB sends its fields to AddCustomer and appends
        /// its text form to the report string.
        /// </summary>
        public class Customer
        {
            public string name;
            public string sername;
            public string patronymic;
            public DateTime dateOfBirth;
            /// <summary>
            /// Starts empty so MakeCustomer can build the number by appending characters.
            /// </summary>
            public string pasportNumber = "";

            public Customer(string name, string sername, string patronymic, string pasportNumber, DateTime date)
            {
                this.name = name;
                this.sername = sername;
                this.patronymic = patronymic;
                this.pasportNumber = pasportNumber;
                this.dateOfBirth = date;
            }

            public Customer(){}

            public override string ToString()
            {
                // Fields are separated by carriage returns, which Word treats as paragraph breaks;
                // dateOfBirth.Date still prints a time part, set to midnight.
                return $"ФИО: {sername} {name} {patronymic} \rДата рождения: {dateOfBirth.Date}\rНомерПаспорта: {pasportNumber}\r";
            }
        }
        
        /// <summary>
        /// One stay request: room type, state, check-in and check-out dates, the room and customer
        /// ids filled in later, and the total price.
        /// </summary>
        public class Order
        {
            /// <summary>
            /// Cast to int and passed as the type parameter of GetAllFreeRoomsOfType and
            /// GetRoomPrice.
            /// </summary>
            public enum RoomType 
            {
                single = 1,
                /// <summary>
                /// The Order constructor maps a draw of 2 onto this value, so it is picked twice as
                /// often as each other type.
                /// </summary>
                simpleDuble = 3, //not 2
                /// <summary>
                /// Counting on from 3, this is 4, Suite is 5 and JuniorSuite is 6.
                /// </summary>
                DoubleWhithSofa,
                Suite,
                JuniorSuite
            }

            public enum OrdersType
            {
                Booked = 2,
                Occupied = 3 //not 2
            }

            public RoomType roomType;
            public OrdersType ordersType;
            public DateTime Begin;
            public DateTime End;
            public int room;
            public int customer;
            public float Price;

            public Order(DateTime curDate)
            {
                Random r = new Random();
                // Draws 1 to 5; 2 becomes 3, so single, DoubleWhithSofa and Suite each come up one
                // time in five, simpleDuble two in five, and JuniorSuite (6) never.
                var type = r.Next(1, 6) ;
                roomType = (RoomType)(type == 2 ? type + 1 : type);
                ordersType = r.Next(2, 4) == 2 ? OrdersType.Booked : OrdersType.Occupied;
                Begin = curDate;
                // The stay lasts 1 to 19 days from the tick's date.
                End = Begin.AddDays(r.Next(1,20));
                // Nights times the database rate: 5 nights at a rate of 1000 gives 5000.
                Price = (End - Begin).Days * GetRoomPrice((int)roomType);
            }

            /// <summary>
            /// MakeOrder uses this copy to keep the order as first drawn before UpdateData
            /// overwrites the type, room and price of the same instance.
            /// </summary>
            public Order(Order order)
            {
                this.roomType = order.roomType;
                this.room = order.room;
                this.Begin = order.Begin;
                this.End = order.End;
                this.Price = order.Price;
                this.ordersType = order.ordersType;
                this.customer = order.customer;
            }
        }

        /// <summary>
        /// The upgrade offer in progress: set in MakeOrder, changed in place by UpdateData, and set
        /// back to null once handed to the form.
        /// </summary>
        private Order problemOrder;
        private Customer problemCustomer;
        private Timer ui;
        private DateTime end;
        /// <summary>
        /// Static accumulator of each stored customer's text, each followed by an extra carriage
        /// return; MakeWord puts it into the report.
        /// </summary>
        private static string CustomerString = "";
        /// <summary>
        /// Incremented once per tick, whether or not an order was placed; it becomes counts[5].
        /// </summary>
        private int totalOrders = 0;

        /// <summary>
        /// Shares the ui log list and is shown and hidden rather than recreated.
        /// </summary>
        private ProblemsOrdersForm problemsOrders;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// timer supplies the progress, room, date and log display methods; end is the simulated
        /// date at which the loop stops.
        /// </summary>
        public LogickForm(ref Timer timer, DateTime end)
        {
            InitializeComponent();
            ui = timer;
           
            this.end = end;
            problemsOrders = new ProblemsOrdersForm(ref timer.getLogList());
            // Shown once and hidden at once, so the form already exists when MakeOrder makes it
            // visible.
            problemsOrders.Show();
            problemsOrders.Visible = false;
        }
        /// <summary>
        /// Fills all six counts and is the only caller of MakeWord, so the report always follows a
        /// complete run.
        /// </summary>
        private void Simulation()
        {
            //Start Count
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("ActiveOrdersCount", connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                // ExecuteScalar returns the first column of the first row, which must be an int
                // for this cast to succeed.
                counts[0] = (int)command.ExecuteScalar();
            }

            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("ActiveCustomersCount", connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                counts[1] = (int)command.ExecuteScalar();
            }

            var start = DateTime.Now;
            // Starts at the current time and stops before end; an end two days away gives 12
            // ticks.
            for (DateTime curDate = DateTime.Now; curDate < end; curDate = curDate.AddHours(4))
            {
                int totalHours = (int)end.Subtract(start).TotalHours;
                int curHours = (int)curDate.Subtract(start).TotalHours;
                // Integer percentage from whole hours: with 40 hours in total, the tick at 8 hours
                // gives 100 * 8 / 40 = 20.
                int progres = 100 * curHours / totalHours;

                // The three display updates run together under a lock on this form.
                lock(this)
                {
                    ui.UpdateProgressBar(progres);
                    ui.UpdateRooms();
                    ui.UpdateDate(curDate);
                }
                


                totalOrders++;
                //Clear
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // The date is sent as month/day/year text without zero padding, so the seventh
                    // day of the third month starts with 3/7.
                    var command = new SqlCommand("ClearRoomAtDate", connection)
                    {
                        Parameters =
                            {
                            new SqlParameter() 
                            { 
                                ParameterName = "@CurentDate" , 
                                Value = $"{curDate.Month}/{curDate.Day}/{curDate.Year}"
                            }
                        },
                        CommandType = System.Data.CommandType.StoredProcedure
                    };

                    // Each returned row is a departing guest: column 0 is the name text and column
                    // 1 the room id, logged with the action "Leave".
                    SqlDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var item = new ListViewItem(reader.GetString(0));
                            var roomID = reader.GetInt32(1);
                            item.SubItems.Add(roomID.ToString());
                            item.SubItems.Add("Leave");
                            ui.AddLog(item);
                        }
                    }
                }


                // MakeOrder may make the problem-orders form visible; the empty loop after this
                // call then spins until that form is hidden before the next tick starts.
                MakeOrder(curDate);
                while (problemsOrders.Visible) ;
            }

            // Set explicitly because the last tick always lies before end and so reports less than
            // 100.
            ui.UpdateProgressBar(100);
            counts[4] = newOrdersCount;
            counts[5] = totalOrders;
            //End Count
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("ActiveOrdersCount", connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                counts[2] = (int)command.ExecuteScalar();
            }

            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("ActiveCustomersCount", connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                counts[3] = (int)command.ExecuteScalar();
            }

            MakeWord();
        }

        /// <summary>
        /// Walks the room type up one step at a time, from single to simpleDuble to DoubleWhithSofa
        /// to JuniorSuite to Suite, and after each step asks for free rooms of the new type.
        /// newOrder is the same object as problemOrder, so every change lands on problemOrder; on
        /// failure the type is left at Suite. Returns true at the first type with a free room.
        /// </summary>
        private bool UpdateData()
        {
            Order newOrder = this.problemOrder;
            // Tested before each step, so Suite is still queried once reached; an order that is
            // already Suite never enters the loop.
            while (newOrder.roomType != Order.RoomType.Suite)
            {
                if (newOrder.roomType == Order.RoomType.DoubleWhithSofa)
                    newOrder.roomType = Order.RoomType.JuniorSuite;
                else if (newOrder.roomType == Order.RoomType.JuniorSuite)
                    newOrder.roomType = Order.RoomType.Suite;
                else 
                    newOrder.roomType = newOrder.roomType == Order.RoomType.single ? newOrder.roomType + 2 : newOrder.roomType + 1;

                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    var command = new SqlCommand("GetAllFreeRoomsOfType", connection)
                    {
                        Parameters =
                            {
                            new SqlParameter() 
                            { 
                                ParameterName = "@TypeOfRoom" , Value = (int)newOrder.roomType
                            }
                        },
                        CommandType = System.Data.CommandType.StoredProcedure
                    };


                    SqlDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        newOrder.room = GetRandomRoom(reader);
                        reader.Close();
                        connection.Close();
                        // The upgrade costs 85% of the new type's rate: 4 nights at a rate of 3000
                        // gives 4 * 3000 * 0.85 = 10200.
                        newOrder.Price = (newOrder.End - newOrder.Begin).Days * GetRoomPrice((int)newOrder.roomType) * 0.85f;
                        this.problemOrder = newOrder;
                        return true;
                    }
                }
            }
            return false;
        }

        private Customer MakeCustomer()
        {
            Customer customer = new Customer();
            Random r = new Random();
            // An even coin flip picks the gender, which decides the first-name table and the
            // surname ending.
            if (r.Next(0, 2) == 0)
            {
                customer.name = nameMale[r.Next(0, nameMale.Length)];
                customer.sername = sername[r.Next(0, sername.Length)];
            }
            else
            {
                customer.name = nameFemail[r.Next(0, nameFemail.Length)];
                customer.sername = sername[r.Next(0, sername.Length)] + "a";
            }

            customer.patronymic = patronymics[r.Next(0, patronymics.Length)];
            customer.dateOfBirth = DateTime.Now;
            // Today minus 0 to 29 days, plus 0 to 11 months, minus 1 to 99 years, so the birth
            // date is between about one month and 99 years in the past.
            customer.dateOfBirth = customer.dateOfBirth.AddDays(-r.Next(0, 30));
            customer.dateOfBirth = customer.dateOfBirth.AddMonths(r.Next(0, 12));
            customer.dateOfBirth = customer.dateOfBirth.AddYears(-r.Next(1, 100));
            // Fourteen characters from r.Next(65, 90), codes 65 to 89, which Convert.ToChar turns
            // into capital letters A to Y; Z never appears because the upper bound is exclusive.
            // AddToDB later finds the customer by this value.
            for (int i = 0; i < 14; i++)
                customer.pasportNumber += Convert.ToChar(r.Next(65, 90)).ToString();

            return customer;
        }

        /// <summary>
        /// Either stores the random order in a free room of its type, or prepares an upgrade offer
        /// and shows it, or drops the order when even Suite is unavailable.
        /// </summary>
        private void MakeOrder(DateTime curDate)
        {
            Order newOrder = new Order(curDate);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("GetAllFreeRoomsOfType", connection)
                {
                    Parameters =
                        {
                            new SqlParameter() { ParameterName = "@TypeOfRoom" , Value = (int)newOrder.roomType }
                        },
                    CommandType = System.Data.CommandType.StoredProcedure
                };


                SqlDataReader reader = command.ExecuteReader();
                if (!reader.HasRows)
                {
                    reader.Close();
                    connection.Close();

                    // No type ranks above Suite, so a Suite request with no free room is dropped
                    // without logging or counting.
                    if (newOrder.roomType == Order.RoomType.Suite)
                         return;

                    // Snapshot taken before UpdateData changes the same object, so the form
                    // receives both the original request and the upgraded one.
                    Order lastOrder = new Order(newOrder);


                    problemOrder = newOrder;
                    if (UpdateData())
                    {
                        problemCustomer = MakeCustomer();

                        // Locked on the form while its customer and order are set and before it
                        // becomes visible, which also releases the wait in Simulation's loop only
                        // once it is hidden again.
                        lock(problemsOrders)
                        {
                            problemsOrders.Customer = problemCustomer;
                            problemsOrders.Order = problemOrder;
                            problemsOrders.AddToForm(lastOrder);
                            problemsOrders.Visible = true;
                        }

                        // The form has been given the customer and order, so these fields are
                        // cleared for the next tick.
                        problemCustomer = null;
                        problemOrder = null;
                    }
                    else
                        problemOrder = null;
                    return;
                }

                // Takes the room id from the first row returned.
                newOrder.room = GetRandomRoom(reader);
                reader.Close();
                connection.Close();
                AddToDB(newOrder, MakeCustomer());
            }
        }

        /// <summary>
        /// Returns the first column of the first row rather than a random row, and 0 when the
        /// reader is null, has no rows or has no visible columns; it advances the reader by one
        /// row.
        /// </summary>
        private int GetRandomRoom(SqlDataReader reader)
        {
            if (reader == null)
                return 0;

            if (!reader.HasRows)
                return 0;

            if (reader.VisibleFieldCount == 0)
                return 0;

            reader.Read();
            return reader.GetInt32(0);
        }

        /// <summary>
        /// The log entry and both counters are updated first. Then the customer is inserted, looked
        /// up by passport number to get its id, and only then is the order inserted with that id;
        /// the lookup depends on the insert having run.
        /// </summary>
        private void AddToDB(Order order, Customer customer)
        {
            var item = new ListViewItem(customer.sername + " " + customer.name);
            item.SubItems.Add(order.room.ToString());
            // Logs the enum name, Booked or Occupied.
            item.SubItems.Add(order.ordersType.ToString());
            ui.AddLog(item);
            newOrdersCount++;
            CustomerString += customer + "\r";
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("AddCustomer", connection)
                {
                    Parameters =
                        {
                            new SqlParameter() { ParameterName = "@name" , Value = customer.name },
                            new SqlParameter() { ParameterName = "@sername" , Value = customer.sername },
                            new SqlParameter() { ParameterName = "@patronymic" ,Value = customer.patronymic },
                            new SqlParameter() { ParameterName = "@dateOfBirth" , Value = customer.dateOfBirth },
                            new SqlParameter() { ParameterName = "@pasportNumber" , Value = customer.pasportNumber }
                        },
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                command.ExecuteNonQuery();
            }

            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("FindCustomer", connection)
                {
                    Parameters =
                        {
                            new SqlParameter() { ParameterName = "@pasportNumber" , Value = customer.pasportNumber }
                        },
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                var reader = command.ExecuteReader();
                reader.Read();
                // The first column of the first FindCustomer row is parsed as the customer id via
                // its string form.
                order.customer = int.Parse(reader.GetValue(0).ToString());
                reader.Close();
            }

            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("AddOrder", connection) { CommandType = System.Data.CommandType.StoredProcedure };
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("@registrationDate", order.Begin));
                command.Parameters.Add(new SqlParameter("@exitDate", order.End));
                command.Parameters.Add(new SqlParameter("@state", (int)order.ordersType));
                command.Parameters.Add(new SqlParameter("@room", order.room));
                command.Parameters.Add(new SqlParameter("@customer", order.customer));
                command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Static so the Order constructor can call it. Reads the first row's money value and
        /// truncates it to a whole number, so 1499.99 becomes 1499, returned as float.
        /// </summary>
        public static float GetRoomPrice(int roomType)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand("GetRoomPrice", connection)
                {
                    Parameters =
                    {
                        new SqlParameter()
                        {
                            ParameterName = "@type",
                            Value = roomType
                        }
                    },
                    CommandType = System.Data.CommandType.StoredProcedure
                };

                var reader = command.ExecuteReader();
                reader.Read();
                return (int)(decimal)reader.GetSqlMoney(0);
            }
        }

        /// <summary>
        /// Opens Template.docx from the application folder in a hidden Word instance, replaces each
        /// braced placeholder with a count or a block of text, saves the result as Result.docx, and
        /// then makes Word visible.
        /// </summary>
        private void MakeWord()
        {
            var oWord = new Microsoft.Office.Interop.Word.Application();
            oWord.Visible = false;

            var oDocuments = oWord.Documents;
            object templatePath = System.Windows.Forms.Application.StartupPath + @"/Template.docx";
            var oDoc = oDocuments.Open(
                ref templatePath,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

            ReplaceWordStub("{Заказы до}", counts[0].ToString(), oDoc);
            ReplaceWordStub("{Клиенты до}", counts[1].ToString(), oDoc);
            ReplaceWordStub("{новые клиенты}", CustomerString, oDoc);

            // Each log row carries a name plus two sub-items, which indexes 1 and 2 rely on; rows
            // become three labelled lines and a blank line.
            var items = ui.getLogList().Items;
            string result = "";

            foreach (ListViewItem item in items)
            {
                result += "клиент: " + item.Text + "\r";
                result += "комната: " + item.SubItems[1].Text + "\r";
                result += "Действие: " + item.SubItems[2].Text + "\r\r";
            }
            Console.WriteLine(result);
            ReplaceWordStub("{история заказов}", result, oDoc);

            ReplaceWordStub("{заказов после}", counts[2].ToString(), oDoc);
            ReplaceWordStub("{клиентов после}", counts[3].ToString(), oDoc);
            ReplaceWordStub("{добавлено заказов}", counts[4].ToString(), oDoc);
            ReplaceWordStub("{обработано заказов}", counts[5].ToString(), oDoc);

            object newFileName = "Result.docx";
            oDoc.SaveAs2(
                ref newFileName,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value);

            oWord.Visible = true;
        }
   
        /// <summary>
        /// Word's Find replacement text is limited to 255 characters, so longer text is split. The
        /// placeholder is first replaced with the markers {t0}{t1} and so on, then each marker is
        /// replaced by its slice. For 600 characters, n = 600 / 255 + 1 = 3, and the markers get
        /// 255, 255 and 90 characters; at exactly 510 characters the third marker is replaced with
        /// an empty string.
        /// </summary>
        private void ReplaceWordStub(string ReplaceStub, string text, Microsoft.Office.Interop.Word.Document document)
        {
            Microsoft.Office.Interop.Word.Range range = document.Content;
            range.Find.ClearFormatting();

            if (text.Length < 255)
            {
                range.Find.Execute(FindText: ReplaceStub, ReplaceWith: text);
            }
            else
            {
                int n = text.Length / 255 + 1;
                string[] stubs = new string[n];
                string endStub = "";
                for (int i = 0; i < n; i++)
                {
                    stubs[i] = "{t" + i + "}";
                    endStub += stubs[i];
                }
                range.Find.ClearFormatting();
                range.Find.Execute(FindText: ReplaceStub, ReplaceWith: endStub);

                for (int i = 0; i < n; i++)
                {
                    string part = "";
                    if (text.Length != 0)
                    {
                        // Takes 255 characters while at least that many remain, otherwise the
                        // rest.
                        foreach (char c in text.Take(text.Length / 255 != 0 ? 255 : text.Length))
                            part += c;

                        Console.Write(part);
                        text = text.Remove(0, text.Length / 255 != 0 ? 255 : text.Length);
                    }

                    range.Find.ClearFormatting();
                    range.Find.Execute(FindText: stubs[i], ReplaceWith: part);
                    // A successful Find moves the range to the matched text, so it is reset to the
                    // whole document before the next marker is searched.
                    range = document.Content;
                }
            }
        }

        /// <summary>
        /// Runs the whole simulation and the report synchronously on the calling thread.
        /// </summary>
        public void StartSimulation()
        {
            Simulation();
        }

        /// <summary>
        /// Disposes the components container when disposing, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only sets scaling, size and name; no controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "LogickForm";
            this.Text = "LogickForm";
            this.ResumeLayout(false);
        }

    }
}
