// Stands in for Java's network interfaces (Java.Net); the device's interfaces and addresses come from its profile.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Util;
using StandIn;

namespace Java.Net
{
    public class NetworkInterface : Lang.Object
    {
        private readonly string address;

        private NetworkInterface(string name, string address)
        {
            Name = name;
            this.address = address;
        }

        /// <summary>
        /// The device's interfaces, as the device profile names them with their MAC addresses.
        /// </summary>
        public static IEnumeration NetworkInterfaces =>
            new Enumeration(DeviceProfile.Current.NetworkInterfaces.Select(i => new NetworkInterface(i.Key, i.Value)));

        public string Name { get; }

        /// <summary>
        /// The MAC address, or null if the interface has none.
        /// </summary>
        public byte[] GetHardwareAddress()
        {
            return string.IsNullOrEmpty(address) ? null : address.Split(':').Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        private class Enumeration : Lang.Object, IEnumeration
        {
            private readonly IEnumerator<Lang.Object> items;

            public Enumeration(IEnumerable<Lang.Object> items)
            {
                this.items = items.GetEnumerator();
                HasMoreElements = this.items.MoveNext();
            }

            public bool HasMoreElements { get; private set; }

            public Lang.Object NextElement()
            {
                var item = items.Current;
                HasMoreElements = items.MoveNext();
                return item;
            }
        }
    }
}
