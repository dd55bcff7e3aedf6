/*
 * Static helpers that list this host's addresses as DNS resolves its own host name, matching the
 * instance properties of SocketUniversal01.
 */
using System.Net;
using System.Net.Sockets;

namespace EvtaDor.Sockets
{
	public class SocketUtils
	{
		public static string MyFirstIPAddress
		{
			get
			{
				IPHostEntry ipe = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
				return ipe.AddressList[0].ToString();
			}
		}
		// ==================================================================
		public static string[] PossibleServerAddresses
		{
			get
			{
				IPHostEntry ipe = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());

				IPAddress[] ips = ipe.AddressList;
				string[] strips = new string[ips.Length + 2];

				for (int i = 0; i < ips.Length; i++)
				{
					strips[i] = ips[i].ToString();
				}

				// Default addresses
				strips[strips.Length - 2] = "0.0.0.0";
				strips[strips.Length - 1] = "127.0.0.1";

				return strips;
			}
		}
	}
}
