// Stand-in for the player's engine, BrilarenQLEngine.exe, which is not part of this project. It
// serves IThirdPartyService on net.pipe://localhost/thirdpartyservice and calls its clients back
// through IThirdPartyServiceCallback. Its content comes from content.txt beside it; it writes its
// own folder as InstDir in the registry, as the player's installer does, logs each element that
// stops playing to brilaren_ql_playback.log in that folder, and prints what it does in place of a
// screen.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;

namespace BrilarenQLEngine
{
    internal static class Program
    {
        private const string Address = "net.pipe://localhost/thirdpartyservice";

        /// <summary>
        /// Set by CloseEngine.
        /// </summary>
        internal static readonly ManualResetEvent Closing = new ManualResetEvent(false);

        private static int Main()
        {
            // Started as InstDir\BrilarenQLEngine.exe, which is what BrilarenSdk.StartEngine runs, Mono
            // takes the folder above InstDir as the application's folder, so IxviLin and ServiceModel are
            // looked up in InstDir here; Run is kept apart so that they load only after this.
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', Path.DirectorySeparatorChar));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string file = Path.Combine(folder, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            return Run(folder);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int Run(string folder)
        {
            Player.Load(folder);

            var binding = new NetNamedPipeBinding();
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            var host = new ServiceHost(typeof(EngineService));
            host.AddServiceEndpoint(typeof(IThirdPartyService), binding, Address);
            try
            {
                host.Open();
            }
            catch (Exception)
            {
                Console.WriteLine("An engine already answers on " + Address + "; this one ends.");
                return 1;
            }

            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .CreateSubKey(@"SOFTWARE\Brilaren\Brilaren QL Player"))
            {
                key.SetValue("InstDir", folder);
            }
            Console.WriteLine("Engine ready on " + Address + ", InstDir " + folder);
            Closing.WaitOne();
            // The reply to CloseEngine goes out before the connections close.
            Thread.Sleep(300);
            host.Close();
            return 0;
        }
    }
}
