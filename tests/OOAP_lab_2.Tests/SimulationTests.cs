/*
 * Starts the real program through its entry point on an STA thread, waits for its main window, and
 * then drives it against the Hotel database on MariaDB. Each test's constructor resets customers
 * and orders, and the tests seed room occupancy with direct SQL. Simulate runs StartSimulation on
 * its own thread and polls every 20 ms to answer any visible offer dialog. Controls are read only
 * through Invoke on the window's thread, and the assertions check list rows, database counts and
 * the Word report.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MySqlConnector;
using Xunit;

namespace WindowsFormsApp1.Tests
{
    // The program started by its own Main on a window thread, its main window found once it is open.
    public class MainWindow : IDisposable
    {
        public readonly Timer Timer;
        /// <summary>
        /// Invoking the entry point runs Program.Main, which blocks in Application.Run until the
        /// main window closes.
        /// </summary>
        private readonly Thread thread = new Thread(() => typeof(Timer).Assembly.EntryPoint.Invoke(null, null));

        public MainWindow()
        {
            thread.IsBackground = true;
            // Windows Forms needs a single-threaded apartment on the thread that runs its message
            // loop.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Polls every 50 ms, with no time limit, until an open Timer has a handle.
            while ((Timer = Application.OpenForms.OfType<Timer>().FirstOrDefault(form => form.IsHandleCreated)) == null)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            // Closing the window on its own thread ends Application.Run, so Main returns and Join
            // can finish.
            Timer.Invoke(new Action(Timer.Close));
            thread.Join();
        }
    }

    // Each test starts from a hotel with no customers and no orders in the database that Hotel.sql makes.
    public class SimulationTests : IClassFixture<MainWindow>
    {
        private readonly Timer timer;

        public SimulationTests(MainWindow window)
        {
            timer = window.Timer;
            // Orders are deleted before Customers, so no order is left pointing at a removed
            // customer. Then guest id 1 is re-added for Occupy and the leave test to use.
            Sql("DELETE FROM Orders; DELETE FROM Customers; INSERT INTO Customers VALUES (1, 'Guest', 'Test', 'Testovich', '2000-01-01', 'TESTPASSPORT')");
        }

        private static object Sql(string sql)
        {
            using (var connection = new MySqlConnection(LogickForm.connectionString))
            {
                connection.Open();
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Counts orders in states 2 and 3, which these tests treat as active stays.
        /// </summary>
        private static long ActiveOrders() => (long)Sql("SELECT COUNT(*) FROM Orders WHERE state IN (2, 3)");

        // The test customer stays in the rooms that match until a month from now.
        private static void Occupy(string rooms) => Sql("INSERT INTO Orders (registrationDate, exitDate, state, room, customer) " +
            $"SELECT NOW(), NOW() + INTERVAL 30 DAY, 3, id, 1 FROM Rooms WHERE {rooms}");

        /// <summary>
        /// The function runs on the window thread, and Invoke's object result is cast back.
        /// </summary>
        private T OnWindowThread<T>(Func<T> read) => (T)timer.Invoke(read);

        /// <summary>
        /// Searches all child controls and takes the first match; if none matches, indexing the
        /// empty array throws.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        /// <summary>
        /// SubItems includes the item's own text at index 0, so each row's array starts with the
        /// first column.
        /// </summary>
        private string[][] Rows(string list) => OnWindowThread(() => Find<ListView>(timer, list).Items.Cast<ListViewItem>()
            .Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text).ToArray()).ToArray());

        // Runs the simulation as the start button does, and answers each upgrade offer with the button given;
        // returns what each offer showed.
        private List<string> Simulate(int hours, string answer = "refuseButton")
        {
            // A readonly field cannot be passed by ref outside a constructor, hence the local
            // copy.
            var window = timer;
            var logick = OnWindowThread(() => new LogickForm(ref window, DateTime.Now.AddHours(hours)));
            // The exception is kept and rethrown on the test thread, because an unhandled
            // exception on a plain thread would end the process.
            Exception failure = null;
            var simulation = new Thread(() =>
            {
                try { logick.StartSimulation(); }
                catch (Exception e) { failure = e; }
            });
            simulation.Start();
            var offers = new List<string>();
            // Join(20) returns false while the simulation runs, so each pass waits up to 20 ms and
            // then checks for a dialog.
            while (!simulation.Join(20))
                timer.Invoke(new Action(() =>
                {
                    // The offer form stays in OpenForms after it is hidden, so only a visible one
                    // is taken as a pending offer.
                    var dialog = Application.OpenForms.OfType<ProblemsOrdersForm>().FirstOrDefault(form => form.Visible);
                    if (dialog == null)
                        return;
                    // Each offer is recorded as "asked|offer", which the tests split on the bar.
                    offers.Add(Find<Label>(dialog, "askedLabel").Text + "|" + Find<Label>(dialog, "offerLabel").Text);
                    Find<Button>(dialog, answer).PerformClick();
                }));
            if (failure != null)
                throw new Exception("The simulation failed", failure);
            return offers;
        }

        [Fact]
        public void MainWindowListsEachRoomWithItsTypeAndWhetherItIsFree()
        {
            Occupy("id = 101");
            timer.UpdateRooms();

            var rooms = Rows("roomsList");
            // Hotel.sql gives 12 rooms, which GetRooms returns from 101 to 502.
            Assert.Equal(12, rooms.Length);
            Assert.Equal(new[] { "101", "single", "Busy" }, rooms[0]);
            Assert.Equal(new[] { "502", "Suite", "Free" }, rooms[11]);
        }

        [Fact]
        public void SimulationBooksAnOrderEveryFourHoursAndShowsItsProgress()
        {
            // The log is not cleared between tests, so only rows added after this point are
            // checked.
            var logLines = Rows("logList").Length;

            Assert.Empty(Simulate(8));

            var booked = Rows("logList").Skip(logLines).ToArray();
            Assert.Equal(2, booked.Length);
            Assert.All(booked, line => Assert.Contains(line[2], new[] { "Booked", "Occupied" }));
            Assert.Equal(2L, ActiveOrders());
            // The fixture guest plus one new customer for each of the two bookings.
            Assert.Equal(3L, Sql("SELECT COUNT(*) FROM Customers"));
            Assert.Equal(100, OnWindowThread(() => Find<ProgressBar>(timer, "progressBar").Value));
            Assert.True(DateTime.Parse(OnWindowThread(() => Find<Label>(timer, "dateLabel").Text)) > DateTime.Now.AddHours(3));
            Assert.Equal(new[] { booked[0][1] }, Rows("roomsList").Where(room => room[2] == "Busy").Select(room => room[0]));
        }

        [Theory]
        [InlineData("acceptButton")]
        [InlineData("refuseButton")]
        public void TakenTypeIsOfferedTheNextFreeOneAndBookedOnlyWhenAccepted(string answer)
        {
            // Every room not of type 6 is occupied, leaving two rooms free; the later count shows
            // these are 401 and 402.
            Occupy("type <> 6");
            var logLines = Rows("logList").Length;
            var newOrders = LogickForm.newOrdersCount;

            // An asked Suite is dropped, as both are taken: each other type is offered a JuniorSuite.
            List<string> offers;
            // Re-runs four-hour simulations until one produces an offer: at most 51 runs (tries 0
            // through 50). The runs before that book nothing, as the active-order count below
            // requires.
            for (int tries = 0; (offers = Simulate(4, answer)).Count == 0 && tries < 50; tries++) ;

            Assert.Single(offers);
            Assert.DoesNotContain("JuniorSuite", offers[0].Split('|')[0]);
            Assert.Contains("JuniorSuite", offers[0].Split('|')[1]);
            var accepted = answer == "acceptButton" ? 1 : 0;
            // The 10 rooms occupied above, plus one more only if the offer was accepted.
            Assert.Equal(10L + accepted, ActiveOrders());
            Assert.Equal((long)accepted, Sql("SELECT COUNT(*) FROM Orders WHERE room IN (401, 402)"));
            // newOrdersCount is static and grows across tests, so it is compared with its value
            // from before the run.
            Assert.Equal(newOrders + accepted, LogickForm.newOrdersCount);
            var logged = Rows("logList").Skip(logLines).ToArray();
            Assert.Equal(accepted, logged.Length);
            Assert.All(logged, line => Assert.StartsWith("40", line[1]));
        }

        [Fact]
        public void OrderWithNoFreeRoomOfItsOrABetterTypeIsDropped()
        {
            // All 12 rooms are occupied, so no type or better type is free.
            Occupy("TRUE");
            var logLines = Rows("logList").Length;

            Assert.Empty(Simulate(4));

            Assert.Equal(12L, ActiveOrders());
            Assert.Equal(logLines, Rows("logList").Length);
        }

        [Fact]
        public void StayThatEndsIsLoggedAndClosed()
        {
            // A two-day stay in room 301 in state 2 that ends now; after the run it must be logged
            // as Leave and left in state 1.
            Sql("INSERT INTO Orders (registrationDate, exitDate, state, room, customer) VALUES (NOW() - INTERVAL 2 DAY, NOW(), 2, 301, 1)");

            Simulate(4);

            // The fixture guest's sername and name, in the order the form logs them.
            Assert.Contains(new[] { "Test Guest", "301", "Leave" }, Rows("logList"));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM Orders WHERE room = 301 AND state = 1"));
        }

        [Fact]
        public void ReportFillsTheTemplateWithTheSimulationsCountsAndHistory()
        {
            Occupy("id = 502");

            Simulate(4);

            string text;
            // The simulation writes Result.docx in the working directory. Line breaks and
            // paragraph ends become newlines, and all other tags are stripped.
            using (var report = ZipFile.OpenRead("Result.docx"))
            using (var reader = new System.IO.StreamReader(report.GetEntry("word/document.xml").Open()))
                text = Regex.Replace(reader.ReadToEnd().Replace("<w:br/>", "\n").Replace("</w:p>", "\n"), "<[^>]+>", "");
            var last = Rows("logList").Last();
            // Before the run there is 1 order (the Occupy above) and 1 customer (the fixture
            // guest); after it there are 2 of each.
            Assert.Contains("Заказов до: 1\nКлиентов до: 1\n", text);
            Assert.Contains("НомерПаспорта: " + Sql("SELECT pasportNumber FROM Customers WHERE id > 1"), text);
            Assert.Contains($"клиент: {last[0]}\nкомната: {last[1]}\nДействие: {last[2]}\n", text);
            Assert.Contains($"Заказов после: 2\nКлиентов после: 2\nДобавлено заказов: {LogickForm.newOrdersCount}\nОбработано заказов: 1\n", text);
            // Checks that no "{" placeholder from the template is left unfilled.
            Assert.DoesNotContain("{", text);
        }
    }
}
