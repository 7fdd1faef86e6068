// Stand-in for the Umeng analytics SDK: logs the start (app key and channel) and the log switch.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("Umeng: start appKey=" + appKey + " channel=" + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Console.WriteLine("Umeng: log enabled=" + value);
        }
    }
}
