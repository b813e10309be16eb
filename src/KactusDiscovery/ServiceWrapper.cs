using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server at net.tcp://servidor:puerto/T.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }
    }
}
