/*
 * Carries the shared memory name used to publish the TCP listening port.
 */
namespace Lanlerix.Transport.Service.Tcp
{
    public class TcpEndPointProvider
    {
        /// <summary>
        /// 共享内存名称，本机客户端从中读取服务端口
        /// </summary>
        public string ShareMemoryKey { get; set; }
    }
}
