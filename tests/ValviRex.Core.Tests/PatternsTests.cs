/*
 * Checks the timing helpers and Factory<T>. A scheduler from SchedulerFactory invokes its callback
 * after a due time, or at once when the due time is zero. Time.Timer raises Elapsed after its
 * interval. Factory<T> calls its delegate on every Create.
 */
using System.Threading;
using ValviRex.Core.DependencyInjection;
using ValviRex.Core.Patterns;
using Xunit;

namespace ValviRex.Core.Tests
{
    public class PatternsTests
    {
        [Fact]
        public void Schedule_RunsTheCallbackAfterTheDueTime_OrAtOnceWithoutOne()
        {
            using (var called = new ManualResetEventSlim())
            using (IScheduler scheduler = new SchedulerFactory().Create(called.Set))
            {
                scheduler.Schedule(100);
                // This assumes the callback has not fired within the 100 ms due time, and the wait
                // then allows up to 10 seconds.
                Assert.False(called.IsSet);
                Assert.True(called.Wait(10000));

                called.Reset();
                scheduler.Schedule(0);
                // With a due time of 0 the event has to be set before Schedule returns, which
                // means the callback runs on the calling thread.
                Assert.True(called.IsSet);
            }
        }

        [Fact]
        public void Timer_RaisesElapsedAfterTheInterval()
        {
            using (var elapsed = new ManualResetEventSlim())
            using (Time.ITimer timer = new Time.Timer())
            {
                timer.Elapsed += (sender, e) => elapsed.Set();
                timer.Start(20);
                Assert.True(elapsed.Wait(10000));
                timer.Stop();
            }
        }

        [Fact]
        public void Factory_CallsTheDelegateOnEachCreate()
        {
            int calls = 0;
            IFactory<int> factory = new Factory<int>(() => ++calls);
            Assert.Equal(1, factory.Create());
            // Each Create runs the delegate again, so the counter goes 1 and then 2, with nothing
            // cached.
            Assert.Equal(2, factory.Create());
        }
    }
}
