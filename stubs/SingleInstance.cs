// Stand-in for Microsoft.Shell's single-instance helper, an outside library that is not part of
// this program. The first instance for a unique name holds a named mutex and listens on a named
// pipe; a later instance sends it its whole command line (the program's path first) and stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex _mutex;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string name = typeof(TApplication).FullName + "." + uniqueName;
            bool first;
            _mutex = new Mutex(true, name, out first);
            if (first)
            {
                Thread listener = new Thread(() => listen(name));
                listener.IsBackground = true;
                listener.Start();
                return true;
            }

            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", name, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (StreamWriter writer = new StreamWriter(pipe))
                {
                    foreach (string arg in Environment.GetCommandLineArgs())
                    {
                        writer.WriteLine(arg);
                    }
                }
            }
            return false;
        }

        public static void Cleanup()
        {
            _mutex.ReleaseMutex();
            _mutex.Close();
        }

        private static void listen(string name)
        {
            while (true)
            {
                List<string> args = new List<string>();
                using (NamedPipeServerStream pipe = new NamedPipeServerStream(name, PipeDirection.In))
                {
                    pipe.WaitForConnection();
                    using (StreamReader reader = new StreamReader(pipe))
                    {
                        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                        {
                            args.Add(line);
                        }
                    }
                }
                Application application = Application.Current;
                if (application != null)
                {
                    application.Dispatcher.BeginInvoke(new Action(() => ((TApplication)application).SignalExternalCommandLineArgs(args)));
                }
            }
        }
    }
}
