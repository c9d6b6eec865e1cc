// Stand-in for a user-administration (sign-in) service: nothing in the program says what it
// offers, so it only keeps the names added, in memory, while the host runs.
using System.Collections.Generic;
using System.ServiceModel;

namespace LostNFoundServer
{
    [ServiceContract]
    public interface IUserAdmin
    {
        [OperationContract]
        void AddUser(string name);

        [OperationContract]
        string[] GetUsers();
    }

    public class UserAdmin : IUserAdmin
    {
        private static readonly List<string> users = new List<string>();

        public void AddUser(string name)
        {
            lock (users) {
                users.Add(name);
            }
        }

        public string[] GetUsers()
        {
            lock (users) {
                return users.ToArray();
            }
        }
    }
}
