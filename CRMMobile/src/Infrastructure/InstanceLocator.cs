/*
 * Creates a single MainViewModel when constructed and exposes it through Main.
 */
using CRMMobile.ViewModels;

namespace CRMMobile.Infrastructure
{
    public class InstanceLocator
    {
        public MainViewModel Main { get; set; }

        public InstanceLocator()
        {
            Main = new MainViewModel();
        }
    }
}
