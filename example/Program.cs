// Does what a COM client of the bridge does: Example.exe HOST PORT USER [COMMANDTEXT [PARAM ...]]
using System;
using System.Linq;
using DpnavBridge;
using Midas;

namespace Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            var bridge = new NavigationBridge();
            // The command line needs at least HOST, PORT and USER; with fewer arguments the array
            // indexing here or at the login throws IndexOutOfRangeException.
            bridge.Set_Appserver(args[0], args[1]);

            Object dataOut;
            String error;
            Int32 login = bridge.ProgramLogin(new Object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + ", error text: " + error);
            // A login result of 1 is treated as a refusal, so the bridge is disposed and the
            // program exits with code 1 without trying any other call.
            if (login == 1)
            {
                bridge.Dispose();
                return 1;
            }

            String commandText = args.Length > 3 ? args[3] : "";
            // Every argument after COMMANDTEXT becomes one boxed string in the parameter array;
            // with four or fewer arguments it is an empty Object[].
            Object parameters = args.Skip(4).ToArray<Object>();
            Object ownerData = null;
            Int32 recsOut;
            // The call goes through the IAppServer interface, the same way a COM data client
            // reaches the bridge. Both parameters and ownerData are passed by ref and may be
            // replaced.
            IAppServer appServer = bridge;
            Object records = appServer.AS_GetRecords("Example", -1, out recsOut, 0, commandText, ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + ", RecsOut: " + recsOut);

            Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());

            Int32 result = bridge.EjecutarSQL(new Object[] { commandText }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + ", data: " + string.Join(",", (Object[])dataOut) + ", error text: " + error);

            bridge.Dispose();
            return 0;
        }
    }
}
