/*
 * Shows the environment variables form, reaches its private controls through reflection, and
 * drives them as a user would before checking the process environment. Modal dialogs and message
 * boxes block the calling test, so each answer is queued beforehand on a WinForms timer. That
 * timer fires inside the modal loop and acts on the matching form. A watchdog timer closes any
 * other form it finds open on two ticks, and Dispose then fails the test.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EnvironmentEditor.Tests
{
    // The program's own form, created as Program.Main creates it and driven through its controls.
    // All tests are in this one class, so xunit runs them one at a time.
    public class EnvironmentVariablesFormTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for each test, so each test gets a fresh form.
        /// </summary>
        private readonly EnvironmentVariablesForm form = new EnvironmentVariablesForm();
        /// <summary>
        /// The interval is in milliseconds. A stray form is closed on the second tick that finds
        /// it, so it is closed 2 to 4 seconds after it opens.
        /// </summary>
        private readonly Timer watchdog = new Timer { Interval = 2000 };
        /// <summary>
        /// Set by the watchdog when it had to close a form, and checked in Dispose.
        /// </summary>
        private bool unanswered;

        public EnvironmentVariablesFormTests()
        {
            // This is a process-level variable that is reset for each test. Its three
            // semicolon-separated parts are what the grid tests expect as three rows.
            Environment.SetEnvironmentVariable("EE_TEST_PARTS", "a;b;c");
            form.Show();
            // Lets the shown form handle its pending messages before a test reads its controls.
            Application.DoEvents();
            // A modal form that no test answers is closed after two ticks, so a broken job fails instead of hanging.
            var seen = new System.Collections.Generic.HashSet<Form>();
            watchdog.Tick += (s, e) =>
            {
                // Copied with ToList because closing a form changes Application.OpenForms during
                // the loop. The main form is never closed here.
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    if (!seen.Add(f)) { unanswered = true; f.Close(); }
            };
            watchdog.Start();
        }

        public void Dispose()
        {
            // Disposing the timer stops it, so the watchdog cannot tick while the form is closing.
            watchdog.Dispose();
            form.Close();
            // A test that left a form for the watchdog fails here, even if its own asserts passed.
            Assert.False(unanswered);
        }

        private T Get<T>(string name)
        {
            // GetField returns null for a missing field name, so a renamed field shows up as a
            // NullReferenceException.
            return (T)typeof(EnvironmentVariablesForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private DataGridView Grid { get { return Get<DataGridView>("grid"); } }
        private ComboBox Variables { get { return Get<ComboBox>("EnvironmentVariables"); } }

        private string[] GridColumn(int column)
        {
            // The new-row placeholder is skipped. Column 0 holds names and column 1 holds values,
            // and each cell is cast to string.
            return Grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[column].Value).ToArray();
        }

        private void Pick(string variable)
        {
            // If no item's text matches, FindIndex gives -1, which clears the selection.
            Variables.SelectedIndex = Variables.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == variable);
        }

        private void PickAll()
        {
            var names = Environment.GetEnvironmentVariables().Keys.Cast<string>().ToList();
            // The entry for all variables is taken to be the first item whose text is not the name
            // of any process variable.
            Variables.SelectedIndex = Variables.Items.Cast<object>().ToList().FindIndex(i => !names.Contains(i.ToString()));
        }

        private void Call(object target, string method, EventArgs e)
        {
            // Invokes the protected On… method directly, which raises the control's event as real
            // input would. Reflection wraps any handler exception in TargetInvocationException.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
        }

        private void RightClickValue(int row)
        {
            // A right mouse-down on the value column (index 1) of the given row.
            Call(Grid, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(1, row, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)));
        }

        private void ClickMenuItem(int index)
        {
            // Per the tests below, item 0 adds a variable, item 1 edits one and item 2 deletes
            // one.
            Get<ContextMenuStrip>("ContextMenuStrip_").Items[index].PerformClick();
        }

        // Answers the next modal form that fits from inside its own message loop.
        private static void Answer(Func<Form, bool> fits, Action<Form> act)
        {
            // Polls every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().LastOrDefault(fits);
                // Keeps polling until a matching form is listed and visible.
                if (f == null || !f.Visible) return;
                // The timer is disposed before acting so the callback runs once, even if act opens
                // another modal loop in which this timer could tick again.
                timer.Dispose();
                act(f);
            };
            timer.Start();
        }

        /// <summary>
        /// Records what the dialog showed before it was changed.
        /// </summary>
        private string shownName, shownValue;

        // A null name keeps the name that the dialog shows.
        private void AnswerDialog(string name, string value)
        {
            Answer(f => f is VariableEditDialog, d =>
            {
                shownName = d.Controls["txt_name"].Text;
                shownValue = d.Controls["txt_value"].Text;
                if (name != null) d.Controls["txt_name"].Text = name;
                d.Controls["txt_value"].Text = value;
                ((Button)d.Controls["btn_ok"]).PerformClick();
                // With an empty name OK leaves the dialog open, so it is closed here to end its
                // modal loop.
                if (d.Visible) d.Close();
            });
        }

        private static void AnswerMessageBox(DialogResult result, Action then = null)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm", m =>
            {
                // Setting DialogResult on a modal form ends its loop with that answer.
                m.DialogResult = result;
                // Runs then, which can queue an answer for the box this answer leads to.
                if (then != null) then();
            });
        }

        [Fact]
        public void StartFillsTargetsVariablesAndGrid()
        {
            // The target list holds two entries.
            Assert.Equal(2, Get<ComboBox>("EnvironmentTargetList").Items.Count);
            Assert.True(Variables.Items.Count > 1);
            Assert.NotEmpty(GridColumn(0));
        }

        [Fact]
        public void ChoosingATargetListsItsVariables()
        {
            var targets = Get<ComboBox>("EnvironmentTargetList");
            // Selecting the second target repopulates the variable list, and the test expects a
            // single item there.
            targets.SelectedIndex = 1;
            Assert.Single(Variables.Items);

            // Set after the list was filled, so reselecting index 0 must read the environment
            // again.
            Environment.SetEnvironmentVariable("EE_TEST_TARGET", "t1");
            targets.SelectedIndex = 0;
            // An entry's text is the variable name, while its Key holds the value, t1.
            var entry = Variables.Items.Cast<EnvironmentVariablesForm.EnvironmentEntry>().Single(i => i.ToString() == "EE_TEST_TARGET");
            Assert.Equal("t1", entry.Key);
        }

        [Fact]
        public void OneVariableGivesARowForEachPartAndAllGivesEveryVariable()
        {
            Pick("EE_TEST_PARTS");
            // The value a;b;c gives one row per part, and each row repeats the variable's name.
            Assert.Equal(new[] { "a", "b", "c" }, GridColumn(1));
            Assert.All(GridColumn(0), n => Assert.Equal("EE_TEST_PARTS", n));

            PickAll();
            // The entry for all variables gives one row for each process variable.
            Assert.Equal(Environment.GetEnvironmentVariables().Count, GridColumn(0).Length);
            Assert.Contains("EE_TEST_PARTS", GridColumn(0));
        }

        [Fact]
        public void RefreshListsAVariableSetMeanwhile()
        {
            Environment.SetEnvironmentVariable("EE_TEST_REFRESH", "r");
            Get<Button>("refresh").PerformClick();
            Assert.Contains("EE_TEST_REFRESH", Variables.Items.Cast<object>().Select(i => i.ToString()));
        }

        [Fact]
        public void DoubleClickEditsTheRowsVariable()
        {
            Pick("EE_TEST_PARTS");
            // Queued before the double click because the dialog blocks that call until it closes.
            AnswerDialog(null, "d;e");
            Call(Grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0));
            Assert.Equal("EE_TEST_PARTS", shownName);
            Assert.Equal("a;b;c", shownValue);
            Assert.Equal("d;e", Environment.GetEnvironmentVariable("EE_TEST_PARTS"));
            // The grid is reloaded with the two new parts.
            Assert.Equal(new[] { "d", "e" }, GridColumn(1));
        }

        [Fact]
        public void FirstMenuItemCreatesAVariableAndAnEmptyNameSetsNothing()
        {
            RightClickValue(0);
            AnswerDialog("EE_TEST_NEW", "n");
            ClickMenuItem(0);
            // The first menu item opens the dialog with an empty name.
            Assert.Equal("", shownName);
            Assert.Equal("n", Environment.GetEnvironmentVariable("EE_TEST_NEW"));

            int count = Environment.GetEnvironmentVariables().Count;
            RightClickValue(0);
            AnswerDialog("", "n");
            ClickMenuItem(0);
            // The dialog was closed with an empty name, so the variable count is unchanged.
            Assert.Equal(count, Environment.GetEnvironmentVariables().Count);
        }

        [Fact]
        public void SecondMenuItemEditsTheRowsVariable()
        {
            Pick("EE_TEST_PARTS");
            // Row 1 shows only the part b, but editing replaces the whole variable.
            RightClickValue(1);
            AnswerDialog(null, "v");
            ClickMenuItem(1);
            Assert.Equal("EE_TEST_PARTS", shownName);
            Assert.Equal("v", Environment.GetEnvironmentVariable("EE_TEST_PARTS"));
        }

        [Fact]
        public void ThirdMenuItemDeletesAfterYesAndKeepsAfterNo()
        {
            Environment.SetEnvironmentVariable("EE_TEST_DELETE", "x");
            // Refreshing and picking the entry for all variables gives the new variable a row.
            Get<Button>("refresh").PerformClick();
            PickAll();
            int row = Array.IndexOf(GridColumn(0), "EE_TEST_DELETE");

            RightClickValue(row);
            AnswerMessageBox(DialogResult.No);
            ClickMenuItem(2);
            Assert.Equal("x", Environment.GetEnvironmentVariable("EE_TEST_DELETE"));

            bool told = false;
            RightClickValue(row);
            // Yes leads to a second box, which is answered with OK; told records that this box
            // appeared.
            AnswerMessageBox(DialogResult.Yes, () => AnswerMessageBox(DialogResult.OK, () => told = true));
            ClickMenuItem(2);
            // GetEnvironmentVariable returns null once the variable is gone.
            Assert.Null(Environment.GetEnvironmentVariable("EE_TEST_DELETE"));
            Assert.True(told);
            Assert.DoesNotContain("EE_TEST_DELETE", GridColumn(0));
        }

        [Fact]
        public void OpenButtonAddsAVariableThatRefreshLists()
        {
            AnswerDialog("EE_TEST_ADD", "added");
            Get<Button>("btn_open").PerformClick();
            Assert.Equal("added", Environment.GetEnvironmentVariable("EE_TEST_ADD"));
            // The variable list shows the new variable only after a refresh.
            Get<Button>("refresh").PerformClick();
            Assert.Contains("EE_TEST_ADD", Variables.Items.Cast<object>().Select(i => i.ToString()));
        }

        [Fact]
        public void ExitButtonEndsTheProgram()
        {
            int ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The first 50 ms tick clicks exit. The fortieth tick, about 2 seconds later,
                // closes the form as a fallback so the test cannot hang.
                if (++ticks == 1) Get<Button>("btn_exit").PerformClick();
                else if (ticks == 40) form.Close();
            };
            timer.Start();
            // Application.Run shows the form again and runs a message loop until the loop ends.
            form.Hide();
            Application.Run(form);
            timer.Dispose();
            // Fewer than 40 ticks shows that the exit button ended the loop before the fallback
            // did.
            Assert.True(ticks < 40);
        }
    }
}
