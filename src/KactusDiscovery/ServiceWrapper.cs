using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server at net.tcp://valueA:valueB/T.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }
    }
}
