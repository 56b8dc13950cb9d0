/*
 * Listens on a loopback port chosen by the system and writes that port as a four-byte int at
 * offset 0 of shared memory. The shared memory name comes from the TcpEndPointProvider held by
 * AppContext, so ShareMemoryKey must be set before Start. Accepted clients are kept in a list.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Sockets;
using Lanlerix.Infrastructure;
using Lanlerix.Transport.Interface;

namespace Lanlerix.Transport.Service.Tcp
{
    public class TcpTransportService : ITransportService
    {
        protected TcpListener listener;

        protected MemoryMappedFile shareMemory;

        protected List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// 在本机系统分配的端口监听，并把端口写入共享内存
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            shareMemory = MemoryMappedFile.CreateOrOpen(AppContext.Instance.Get<TcpEndPointProvider>().ShareMemoryKey, sizeof(int));
            using (MemoryMappedViewAccessor accessor = shareMemory.CreateViewAccessor())
            {
                accessor.Write(0, ((IPEndPoint)listener.LocalEndpoint).Port);
            }
            listener.BeginAcceptTcpClient(Accept, null);
        }

        private void Accept(IAsyncResult result)
        {
            try
            {
                clients.Add(listener.EndAcceptTcpClient(result));
            }
            catch (SocketException)
            {
            }
            // Accepting starts again after each callback, even when the accept threw a
            // SocketException, so connections keep being taken one at a time.
            listener.BeginAcceptTcpClient(Accept, null);
        }
    }
}
