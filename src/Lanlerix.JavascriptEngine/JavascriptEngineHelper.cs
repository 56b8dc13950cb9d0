/*
 * Keeps one process-wide Jint engine in a static field: Initialize replaces it with a new engine,
 * and Shutdown drops the reference.
 */
using Jint;

namespace Lanlerix.JavascriptEngine
{
    public static class JavascriptEngineHelper
    {
        private static Engine engine;

        /// <summary>
        /// 创建JavaScript引擎
        /// </summary>
        public static void Initialize()
        {
            engine = new Engine();
        }

        /// <summary>
        /// 释放JavaScript引擎
        /// </summary>
        public static void Shutdown()
        {
            engine = null;
        }
    }
}
