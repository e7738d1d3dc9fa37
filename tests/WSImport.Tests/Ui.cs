using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSImport.Tests
{
    /// <summary>
    /// Runs window code on one STA thread and answers the message boxes it shows, as a user would.
    /// </summary>
    static class Ui
    {
        /// <summary>The texts of the boxes answered during the last Run.</summary>
        public static readonly List<string> Shown = new List<string>();

        // One thread for all window code: Mono ties the window message queue, and so the
        // background worker's completion, to the thread that first made a window.
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in Work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Func<string, DialogResult> answer, Action body)
        {
            Exception failure = null;
            Shown.Clear();
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                    timer.Tick += (s, e) => AnswerOpenBoxes(answer);
                    timer.Start();
                    try { body(); }
                    catch (Exception ex) { failure = ex; }
                    finally { timer.Stop(); timer.Dispose(); done.Set(); }
                });
                done.Wait();
            }
            if (failure != null)
                throw new Exception("UI body failed: " + failure.Message, failure);
        }

        private static void AnswerOpenBoxes(Func<string, DialogResult> answer)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible)
                    continue;
                string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Shown.Add(text);
                form.DialogResult = answer(text);
            }
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Clicks a button through its handler, as the window's Click event does.</summary>
        public static void Click(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, EventArgs.Empty });
        }
    }
}
