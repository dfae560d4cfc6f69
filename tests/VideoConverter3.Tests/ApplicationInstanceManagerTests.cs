/*
 * Checks the single-instance guard: the first CreateSingleInstance call for a name succeeds, and a
 * second call with that name fails and raises the first caller's handler. A GUID in the name keeps
 * runs apart.
 */
using System;
using System.Threading;
using Ralbevel.InstanceManager;
using Xunit;

namespace VideoConverter3.Tests
{
    public class ApplicationInstanceManagerTests
    {
        [Fact]
        public void ALaterCopyIsRefusedAndWakesTheFirstCopy()
        {
            string name = "VideoConverter3.Tests-" + Guid.NewGuid();
            var woken = new ManualResetEventSlim();

            Assert.True(ApplicationInstanceManager.CreateSingleInstance(name, (sender, e) => woken.Set()));
            Assert.False(woken.IsSet);

            Assert.False(ApplicationInstanceManager.CreateSingleInstance(name, (sender, e) => { }));
            Assert.True(woken.Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
