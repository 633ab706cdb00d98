using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using DpnavBridge;
using Midas;
using Xunit;

namespace DpnavBridge.Tests
{
    /// <summary>
    /// Each test hosts the stand-in's service on a free loopback port and reaches it through
    /// NavigationBridge as a COM client does. The stand-in's log lines are read from Console.
    /// </summary>
    public class NavigationBridgeTests : IDisposable
    {
        /// <summary>
        /// The port is kept so DropSession can reopen a host at the same address the bridge was
        /// given in Set_Appserver.
        /// </summary>
        readonly string port;
        /// <summary>
        /// This field is not readonly because DropSession replaces the host with a fresh one.
        /// </summary>
        ServiceHost host;
        readonly StringWriter log = new StringWriter();
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the real console
        /// writer before Console.SetOut redirects it.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly NavigationBridge bridge = new NavigationBridge();
        /// <summary>
        /// This is the shared OwnerData passed by ref. It starts null, which is why the logged
        /// calls show "null" in that position; ExecuteGivesOwnerDataBack expects the call to
        /// overwrite it.
        /// </summary>
        Object owner;

        public NavigationBridgeTests()
        {
            // Binding port 0 makes the system pick a free port. The listener is stopped again so
            // the ServiceHost can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            host = NavigationServer.Program.Open(port);
            Console.SetOut(log);
            bridge.Set_Appserver("localhost", port);
        }

        public void Dispose()
        {
            host.Abort();
            Console.SetOut(console);
        }

        Int32 Login(String user)
        {
            Object dataOut;
            String error;
            return bridge.ProgramLogin(new Object[] { user }, out dataOut, out error);
        }

        // One test a job.

        [Fact]
        public void LoginIsAcceptedOrRejected()
        {
            Object dataOut;
            String error;
            Assert.Equal(1, bridge.ProgramLogin(new Object[] { "" }, out dataOut, out error));
            Assert.Equal("Login rejected: no user given", error);
            Assert.Equal(0, bridge.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new Object[] { "ana" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void GetRecordsThroughIAppServer()
        {
            Login("ana");
            IAppServer appServer = bridge;
            Object parameters = new Object[] { "a", 2, "c" };
            Int32 recsOut;
            Assert.Equal("select 1", appServer.AS_GetRecords("Prov", -1, out recsOut, 0, "select 1", ref parameters, ref owner));
            Assert.Equal(3, recsOut);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ApplyUpdates()
        {
            Login("ana");
            Int32 errorCount;
            Assert.Equal(new byte[] { 1, 2 }, bridge.AS_ApplyUpdates("Prov", new byte[] { 1, 2 }, 0, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void DataRequest()
        {
            Login("ana");
            Assert.Equal("a,b", bridge.AS_DataRequest("Prov", new Object[] { "a", "b" }));
        }

        [Fact]
        public void GetProviderNames()
        {
            Login("ana");
            bridge.AS_GetParams("First", ref owner);
            bridge.AS_RowRequest("Second", "row", 0, ref owner);
            Assert.Equal("First,Second", bridge.AS_GetProviderNames());
        }

        [Fact]
        public void GetParams()
        {
            Login("ana");
            Assert.Equal("Prov", bridge.AS_GetParams("Prov", ref owner));
        }

        [Fact]
        public void RowRequest()
        {
            Login("ana");
            Assert.Equal("row 7", bridge.AS_RowRequest("Prov", "row 7", 1, ref owner));
        }

        [Fact]
        public void ExecuteGivesOwnerDataBack()
        {
            Login("ana");
            Object parameters = "p";
            bridge.AS_Execute("Prov", "update t", ref parameters, ref owner);
            Assert.Equal("update t", owner);
        }

        [Fact]
        public void Generic()
        {
            Login("ana");
            Object dataOut;
            Assert.Equal(2, bridge.Generic(new Object[] { "a", 1 }, out dataOut));
            Assert.Equal(new Object[] { "a", 1 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login("ana");
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login("ana");
            bridge.ActualizarSalidas("PRG01");
            Assert.Contains("ActualizarSalidas(\"PRG01\")", log.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login("ana");
            Object dataOut;
            bridge.BuscarPathProgramaArreglo(new Object[] { "prog" }, "params", "T", "ana", out dataOut);
            Assert.Equal(new Object[] { "prog" }, dataOut);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login("ana");
            Assert.Equal(3, bridge.GenerarRMT(new Object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Login("ana");
            bridge.AsignaEmpresa(new Object[] { "E01" });
            Assert.Contains("AsignaEmpresa([\"E01\"])", log.ToString());
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login("ana");
            Object dataOut;
            String error;
            Assert.Equal(0, bridge.EjecutarSQL(new Object[] { "select 2" }, out dataOut, out error));
            Assert.Equal(new Object[] { "select 2" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login("ana");
            bridge.Dispose();
            // After Dispose, the test expects a COMException whose message names
            // ObjectDisposedException rather than a raw .NET exception.
            var ex = Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", ex.Message);
        }

        // Argument conversions.

        [Fact]
        public void GetRecordsWrapsWhatIsNotAnArray()
        {
            Login("ana");
            Int32 recsOut;
            Object parameters = DBNull.Value;
            Assert.Equal("", bridge.AS_GetRecords("Prov", -1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            // A plain value such as 5 is expected to be wrapped as the single item [5].
            parameters = 5;
            bridge.AS_GetRecords("Prov", -1, out recsOut, 0, "x", ref parameters, ref owner);
            Assert.Equal(1, recsOut);
            // The logged order is provider, Count, Options, CommandText, Params, OwnerData.
            Assert.Contains("AS_GetRecords(\"Prov\", -1, 0, \"\", [\"\"], null)", log.ToString());
            Assert.Contains("AS_GetRecords(\"Prov\", -1, 0, \"x\", [5], null)", log.ToString());
        }

        [Fact]
        public void DBNullIsSentAsOneEmptyItem()
        {
            Login("ana");
            Object dataOut;
            Assert.Equal("", bridge.AS_DataRequest("Prov", DBNull.Value));
            Assert.Contains("AS_DataRequest(\"Prov\", [\"\"])", log.ToString());
            // Generic with DBNull is expected to send [""], so the count is 1 and dataOut echoes
            // that array.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new Object[] { "" }, dataOut);
        }

        [Fact]
        public void ApplyUpdatesTurnsNullIntoDBNull()
        {
            Login("ana");
            Int32 errorCount;
            // Assert.Same requires the DBNull.Value instance itself to come back when Delta is
            // null.
            Assert.Same(DBNull.Value, bridge.AS_ApplyUpdates("Prov", null, 0, out errorCount, ref owner));
        }

        // Faults.

        [Fact]
        public void CallBeforeLoginCarriesTheServerFault()
        {
            var ex = Assert.Throws<COMException>(() => bridge.AS_GetParams("Prov", ref owner));
            Assert.Equal("Session not logged in: call ProgramLogin first", ex.Message);
        }

        [Fact]
        public void ValueThatIsNotAnArray()
        {
            Login("ana");
            var ex = Assert.Throws<COMException>(() => bridge.GenerarRMT("abc"));
            Assert.Contains("System.InvalidCastException", ex.Message);
            Object dataOut;
            // The two calls fail differently: GenerarRMT reports the InvalidCastException inside a
            // COMException, while Generic lets the InvalidCastException itself escape.
            Assert.Throws<InvalidCastException>(() => bridge.Generic("abc", out dataOut));
        }

        // Reconnect after the server dropped the session.

        void DropSession()
        {
            // Aborting drops the bridge's session. The new host starts sessions with loggedIn
            // false, so any call on a new session faults until ProgramLogin runs again.
            host.Abort();
            host = NavigationServer.Program.Open(port);
        }

        [Fact]
        public void GetRecordsReconnectsAndLogsInAgain()
        {
            Login("ana");
            DropSession();
            Int32 recsOut;
            Object parameters = new Object[] { "a" };
            Assert.Equal("select 3", bridge.AS_GetRecords("Prov", -1, out recsOut, 0, "select 3", ref parameters, ref owner));
            // Splitting on the login line and subtracting one counts its occurrences: one for the
            // first login and one for the automatic re-login.
            Assert.Equal(2, log.ToString().Split(new[] { "ProgramLogin([\"ana\"])" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void CallWithoutReconnectGivesTheInactivityMessage()
        {
            Login("ana");
            DropSession();
            var ex = Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
            // BuscarFechaServidor is expected not to reconnect, so it fails with a COMException
            // carrying this message text.
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }
    }
}
