/*
 * Listens for UDP datagrams on port 38998 on a background thread started in Start. Each non-empty
 * datagram is copied into a List<byte> and appended to arrayFlip when flipFlop is true, otherwise
 * to arrayFlop. The lists and flipFlop are public, so other code can read them and switch between
 * them. OnApplicationQuit aborts the thread and closes the socket.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.SocialPlatforms.Impl;
using System.Linq;
using Newtonsoft.Json;
using TMPro;

public class UDPReceive : MonoBehaviour
{

    /// <summary>
    /// Static, so every UDPReceive instance shares it.
    /// </summary>
    static UdpClient udp;

    Thread thread;

    public bool flipFlop;

    public List<List<byte>> arrayFlip = new List<List<byte>>();
    public List<List<byte>> arrayFlop = new List<List<byte>>();

    public GameManager gameManager;


    void Start()
    {
        thread = new Thread(new ThreadStart(ThreadMethod));
        thread.Start();
    }

    void Update()
    {  }

    // Receive thread
    private void ThreadMethod()
    {

        // Create Connect
        udp = new UdpClient(38998);
        while (true)
        {
            // Receive overwrites this endpoint with the sender's address, so it is recreated on
            // each pass.
            IPEndPoint anyIP = new IPEndPoint(IPAddress.Any, 38998);

            // Blocks until a datagram arrives; the loop has no exit of its own.
            byte[] data = udp.Receive(ref anyIP);

            if (data.Length > 0)
            {
                List<byte> list = new List<byte>();
                list.AddRange(data);
                if (flipFlop)
                {
                    arrayFlip.Add(list);
                }
                else
                {
                    arrayFlop.Add(list);
                }
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Kill connect (Resource shortage prevention)
        if (thread != null)
        {
            thread.Abort();
        }
        if (udp != null)
        {
            udp.Close();
        }
    }

}
