/*
 * Opens the planning and user-admin services, calls each through a BasicHttp channel and checks
 * that the answers come from the inputs sent. The single test runs all of this on a thread of its
 * own and rethrows any failure on the test thread. Console output and both hosts are restored in
 * the finally block, even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading;
using LostNFoundServer;
using Xunit;

namespace ralvoZa.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Connects to the host's first base address, with 15-minute timeouts so that a long
        /// scheduling run still gets its reply.
        /// </summary>
        static T Channel<T>(ServiceHost host)
        {
            var binding = new BasicHttpBinding { SendTimeout = TimeSpan.FromMinutes(15), ReceiveTimeout = TimeSpan.FromMinutes(15) };
            return new ChannelFactory<T>(binding, new EndpointAddress(host.BaseAddresses[0])).CreateChannel();
        }

        [Fact]
        public void HostedServicesAnswerFromTheirInput()
        {
            // Mono's ServiceHost leaves a finished transaction scope on the thread that opens it,
            // so the hosts get a thread of their own and later tests can still open connections.
            ExceptionDispatchInfo failure = null;
            var thread = new Thread(() => {
                try { HostAndCall(); }
                catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
            });
            thread.Start();
            thread.Join();
            // ExceptionDispatchInfo rethrows with the original stack trace, so xUnit reports the
            // real failing assertion.
            if (failure != null)
                failure.Throw();
        }

        static void HostAndCall()
        {
            // Both hosts are opened from App.config the way Main opens them.
            var planning = new ServiceHost(typeof(AdvancedPlanning));
            var userAdmin = new ServiceHost(typeof(UserAdmin));
            planning.Open();
            userAdmin.Open();
            var console = Console.Out;
            try
            {
                var users = Channel<IUserAdmin>(userAdmin);
                users.AddUser("ana");
                users.AddUser("bo");
                // Passes only if GetUsers returns names in the order they were added and no other
                // users are stored.
                Assert.Equal(new[] { "ana", "bo" }, users.GetUsers());

                var orders = new[] {
                    new TOrder { Id = 0, Name = "J1", ReadyToProcess = 0, DeliveryDay = 2, Quantity = 2 },
                    new TOrder { Id = 1, Name = "J2", ReadyToProcess = 1, DeliveryDay = 3, Quantity = 1 }
                };
                var machines = new[] { new TMachine { Id = 5, Name = "M5" }, new TMachine { Id = 7, Name = "M7" } };
                // The GA prints a progress line each generation.
                Console.SetOut(TextWriter.Null);
                var plan = Channel<IAdvancedPlanning>(planning).Schedule(orders, machines);

                // J1 has Quantity 2 and J2 has Quantity 1, so three plan entries are expected.
                // Sorting the names makes the check independent of the plan's order.
                Assert.Equal(new[] { "J1", "J1", "J2" }, plan.Select(p => p.Order.Name).OrderBy(n => n));
                Assert.All(plan, p => Assert.Contains(p.selectedMachine.Id, new[] { 5, 7 }));
            }
            finally
            {
                Console.SetOut(console);
                planning.Close();
                userAdmin.Close();
            }
        }
    }
}
