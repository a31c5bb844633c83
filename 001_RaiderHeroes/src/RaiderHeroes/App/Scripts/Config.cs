namespace RaiderHeroes.App.Scripts
{
    public class Config
    {
        public static bool ForceGetRealServerList = false;
        public static bool TestPackagetUpdate;
        public static bool TestHotUpdate;
        private const string UrlPart = "/p16s/p16s_main/";
        public const string DatabaseName = "p16.db";
        public const string DataBasePassword = "<DATABASE_PASSWORD>";

        /// <summary>
        /// Builds host + UrlPart + script name. The load-balancer host is used only when
        /// ForceGetRealServerList is set. The GAME_SERVER environment variable (e.g.
        /// http://127.0.0.1:7001, the game server's stand-in) replaces both.
        /// </summary>
        private static string CreateFullUrl(string php) => 
            (System.Environment.GetEnvironmentVariable("GAME_SERVER") ?? (ForceGetRealServerList ? "http://loadbalancer.example:9090" : "http://203.0.113.10:9090")) + UrlPart + php;

        public static string GetServerListUrl() => CreateFullUrl("get_server_list.php");

        public static string GetServerUpdateUrl() => CreateFullUrl("server_update.php");

        public static string GetServerNoticeUrl(int sid) => CreateFullUrl("get_notice.php");

        public static string PhpName { get; }
    }
}
