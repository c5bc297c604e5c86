namespace HM.Application
{
    static class Program
    {
        /// <summary>
        /// WPF requires the UI thread to run in a single-threaded apartment.
        /// </summary>
        [System.STAThread]
        static void Main() => new HMBootstrapper().Run(true);
    }
}
