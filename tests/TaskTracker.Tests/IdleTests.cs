/*
 * Tests the idle timer and the idle time kept in task logs. The first drives TimerIdle through the
 * message loop; the second calls the collection's idle methods directly and checks their sums
 * against the time since the last input.
 */
using System;
using System.Threading;
using Xunit;

namespace TaskTracker.Tests
{
    public class IdleTests : ProgramFolder
    {
        [Fact]
        public void TimerRaisesIdleStartOnceForAnIdlePeriod()
        {
            TimerIdle timer = new TimerIdle();
            timer.Interval = 50;
            // With IdleTime 0 and no input, the first ticks find the user idle; the test expects
            // one IdleStart over many 50 ms ticks, not one per tick.
            timer.IdleTime = 0;
            int idleStarts = 0;
            timer.IdleStart += delegate { idleStarts++; };

            timer.Start();
            Pump(500);
            timer.Stop();

            Assert.Equal(1, idleStarts);
            Assert.True(timer.IsIdle);
        }

        [Fact]
        public void IdlePeriodsOfALogAddUpAndTheNextLogStartsWithNone()
        {
            TaskCollection tasks = new TaskCollection();
            Task task = NewTask(tasks, "Idle");
            Task linked = NewTask(tasks, "Linked");
            tasks.LinkTasks(task, linked);
            // A link to a task that is gone is passed over.
            task.LinkedTasks.Add("gone");
            // Each idle period counts from the last input, so with none for 2 s each counts 2 s or more.
            for (int wait = 0; wait < 50 && SecondsSinceInput() < 2; wait++) { Thread.Sleep(100); }

            // Start, two idle periods, stop, then a second start and stop that opens the second
            // log.
            tasks.SetOnTask(task);
            tasks.SetIdleOnTask(task);
            // Read right after each idle start, to bound what the task records for that period.
            long first = SecondsSinceInput();
            tasks.SetIdleOffTask(task);
            tasks.SetIdleOnTask(task);
            long second = SecondsSinceInput();
            tasks.SetIdleOffTask(task);
            tasks.SetOffTask(task, string.Empty, string.Empty);
            tasks.SetOnTask(task);
            tasks.SetOffTask(task, string.Empty, string.Empty);

            Assert.True(first >= 2);
            // Allows for each reading rounding down and for seconds passing between calls;
            // readings of 3 and 3 accept 6 to 8 s.
            Assert.InRange(task.LogCollection.List[0].Idle.TotalSeconds, first + second, first + second + 2);
            // The linked task's first log must carry the same idle time as the task's own.
            Assert.Equal(task.LogCollection.List[0].Idle, linked.LogCollection.List[0].Idle);
            Assert.Equal(TimeSpan.Zero, task.LogCollection.List[1].Idle);
        }

        static long SecondsSinceInput()
        {
            // The difference of the two tick readings divided by 1000 and truncated, so 2999 gives
            // 2.
            return (TimerIdle.GetTickCount() - TimerIdle.GetLastInputTime()) / 1000;
        }
    }
}
