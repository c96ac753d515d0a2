using PST_RestorerLogic;

namespace PST_RestorerExample
{
    class Program
    {
        // Restores the backup folder given as the first argument into Recovered.pst in the
        // current folder; errors go to PST_Restorer.txt there.
        static void Main(string[] args)
        {
            new PST_Restorer(args[0], false).RestorePST();
        }
    }
}
