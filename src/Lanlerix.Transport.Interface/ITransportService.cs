/*
 * Contract for a transport service, whose work is begun by calling Start.
 */
namespace Lanlerix.Transport.Interface
{
    public interface ITransportService
    {
        /// <summary>
        /// 启动服务
        /// </summary>
        void Start();
    }
}
