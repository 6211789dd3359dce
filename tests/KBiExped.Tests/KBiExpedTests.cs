using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

// Console carries the stand-in server's lines: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KBiExped.Tests
{
    public class KBiExpedTests : IDisposable
    {
        /// <summary>
        /// Chosen once per test and reused by ReiniciarHost, so a reopened host listens where the
        /// KBiExped instance already points.
        /// </summary>
        private readonly int g_puerto;
        private ServiceHost g_host;
        private readonly StringWriter g_consola = new StringWriter();
        private readonly KBiExpedBD.KBiExped g_servidor = new KBiExpedBD.KBiExped();

        public KBiExpedTests()
        {
            // Binding to port 0 makes the OS pick a free port; the listener is stopped again so
            // the host can bind that port.
            var __escucha = new TcpListener(IPAddress.Loopback, 0);
            __escucha.Start();
            g_puerto = ((IPEndPoint)__escucha.LocalEndpoint).Port;
            __escucha.Stop();
            // Redirected before the host opens, so every server line of this test lands in
            // g_consola; Synchronized guards against WCF worker threads writing at once.
            Console.SetOut(TextWriter.Synchronized(g_consola));
            g_host = KBiExpedServer.KBiExpedWCF.Abrir(g_puerto);
            g_servidor.Set_Appserver("localhost", g_puerto.ToString());
        }

        public void Dispose()
        {
            // Only the host is torn down; g_servidor is left as it is, and the next test builds
            // its own.
            g_host.Abort();
        }

        private int Login(string pStUsuario, out object pDataOUT, out string pStError)
        {
            return g_servidor.ProgramLogin(new object[] { pStUsuario }, out pDataOUT, out pStError);
        }

        private void Login(string pStUsuario)
        {
            object __datos;
            string __error;
            Login(pStUsuario, out __datos, out __error);
        }

        /// <summary>
        /// Abort drops every open session. With pReabrir false, nothing listens on the port
        /// afterwards. With true, the port serves again, but with new sessions whose per-session
        /// user is empty until someone logs in.
        /// </summary>
        private void ReiniciarHost(bool pReabrir)
        {
            g_host.Abort();
            if (pReabrir)
            {
                g_host = KBiExpedServer.KBiExpedWCF.Abrir(g_puerto);
            }
        }

        private object Grabar(string pStProveedor, byte[] pPaquete)
        {
            int __errores;
            object __owner = null;
            return g_servidor.AS_ApplyUpdates(pStProveedor, pPaquete, -1, out __errores, ref __owner);
        }

        private object Leer(string pStProveedor, ref object pParams)
        {
            int __registros;
            object __owner = null;
            return g_servidor.AS_GetRecords(pStProveedor, -1, out __registros, 0, null, ref pParams, ref __owner);
        }

        [Fact]
        public void SetAppserverConectaYDisposeCierraElCanal()
        {
            g_servidor.BuscarFechaServidor();
            // After Dispose the same object must fail, and the test expects the
            // ObjectDisposedException text inside a COMException.
            g_servidor.Dispose();
            var __err = Assert.Throws<COMException>(() => g_servidor.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", __err.Message);
        }

        [Fact]
        public void ProgramLoginDevuelveCodigoDatosYError()
        {
            object __datos;
            string __error;
            Assert.Equal(0, Login("maria", out __datos, out __error));
            Assert.Equal(new object[] { "maria" }, (object[])__datos);
            Assert.Equal(1, Login("", out __datos, out __error));
            Assert.Equal("Usuario no informado", __error);
            // With the host gone, the test still expects code 0, but with pDataOUT equal to 0 and
            // a non-empty error text.
            ReiniciarHost(false);
            Assert.Equal(0, Login("maria", out __datos, out __error));
            Assert.Equal(0, __datos);
            Assert.False(string.IsNullOrEmpty(__error));
        }

        [Fact]
        public void LeerPorProveedor()
        {
            Login("maria");
            Grabar("dspLeer", new byte[] { 1, 2, 3 });
            object __params = DBNull.Value;
            Assert.Equal(new byte[] { 1, 2, 3 }, Leer("dspLeer", ref __params));
            // DBNull.Value sent as Params is expected to come back as "", and the non-array 7 on
            // the next call must be accepted as well.
            Assert.Equal("", __params);
            __params = 7;
            Assert.Equal(new byte[] { 1, 2, 3 }, Leer("dspLeer", ref __params));
            Assert.Contains("dspLeer", ((string)g_servidor.AS_GetProviderNames()).Split(','));
            object __owner = null;
            Assert.Equal("dspLeer", g_servidor.AS_GetParams("dspLeer", ref __owner));
            Assert.Equal("fila", g_servidor.AS_RowRequest("dspLeer", "fila", 1, ref __owner));
        }

        [Fact]
        public void EscribirPorProveedor()
        {
            Login("maria");
            int __errores;
            object __owner = null;
            Assert.Same(DBNull.Value, g_servidor.AS_ApplyUpdates("dspEscribir", new byte[] { 9 }, -1, out __errores, ref __owner));
            Assert.Equal(0, __errores);
            object __params = null;
            g_servidor.AS_Execute("dspEscribir", "DELETE FROM expedientes", ref __params, ref __owner);
            Assert.Equal("DELETE FROM expedientes", __owner);
        }

        [Fact]
        public void DataRequestEnviaDBNullComoUnVacio()
        {
            Login("maria");
            Assert.Equal(1, g_servidor.AS_DataRequest("dspDatos", DBNull.Value));
            Assert.Equal(2, g_servidor.AS_DataRequest("dspDatos", new object[] { "a", 5 }));
            Assert.Equal(1, g_servidor.AS_DataRequest("dspDatos", 7));
        }

        [Fact]
        public void GenericEnviaDBNullComoUnVacio()
        {
            Login("maria");
            object __datos;
            Assert.Equal(1, g_servidor.Generic(DBNull.Value, out __datos));
            Assert.Equal(new object[] { "" }, (object[])__datos);
            Assert.Equal(2, g_servidor.Generic(new object[] { "a", 5 }, out __datos));
            Assert.Equal(new object[] { "a", 5 }, (object[])__datos);
            Assert.Equal(1, g_servidor.Generic(7, out __datos));
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login("maria");
            // Server and test share a machine clock, so a one-minute window on either side is
            // enough.
            Assert.InRange(g_servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login("maria");
            g_servidor.ActualizarSalidas("EXP001");
            // The call returns nothing, so its only visible effect is the console line, which
            // carries the user set by the login in the same session.
            Assert.Contains("ActualizarSalidas EXP001 usuario=maria", g_consola.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login("maria");
            object __rutas;
            g_servidor.BuscarPathProgramaArreglo(new object[] { "EXP001", "EXP002" }, "?p", "A", "maria", out __rutas);
            Assert.Equal(new object[] { "A/maria/EXP001?p", "A/maria/EXP002?p" }, (object[])__rutas);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login("maria");
            Assert.Equal(3, g_servidor.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Login("maria");
            g_servidor.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Contains("AsignaEmpresa EMP01 usuario=maria", g_consola.ToString());
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login("maria");
            object __datos;
            string __error;
            Assert.Equal(0, g_servidor.EjecutarSQL(new object[] { "SELECT 1" }, out __datos, out __error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])__datos);
            // An empty statement gives code 1 and the error text, and the statement is still
            // echoed in pDataOUT.
            Assert.Equal(1, g_servidor.EjecutarSQL(new object[] { "" }, out __datos, out __error));
            Assert.Equal("Sentencia SQL vacia", __error);
        }

        // Mono's net.tcp channel reports a dropped session as a TimeoutException. AS_GetRecords reconnects
        // and repeats the call; a write that timed out may already be done on the server, so
        // AS_ApplyUpdates and EjecutarSQL reconnect and answer with the inactivity message, not sending it again.
        [Fact]
        public void TrasCaerLaConexionReconectaYSoloRepiteLaLectura()
        {
            Login("maria");
            Grabar("dspReconectar", new byte[] { 5 });
            object __params = DBNull.Value, __datos;
            string __error;
            Action[] __escrituras =
            {
                () => Grabar("dspReconectar", new byte[] { 6 }),
                () => g_servidor.EjecutarSQL(new object[] { "SELECT 1" }, out __datos, out __error),
            };
            foreach (var __escritura in __escrituras)
            {
                // Each write runs against a freshly restarted host, so its first attempt falls on
                // the dropped session.
                ReiniciarHost(true);
                g_consola.GetStringBuilder().Clear();
                Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(__escritura).Message);
                // Exactly one line is expected: the relogin, logged before the new session stores
                // the user, hence the empty user. No write line follows it.
                Assert.Equal("ProgramLogin maria usuario=" + Environment.NewLine, g_consola.ToString());
            }
            ReiniciarHost(true);
            g_consola.GetStringBuilder().Clear();
            // Getting {5} and not {6} confirms the timed-out Grabar was not repeated after
            // reconnecting.
            Assert.Equal(new byte[] { 5 }, Leer("dspReconectar", ref __params));
            Assert.StartsWith("ProgramLogin maria", g_consola.ToString());
            Assert.EndsWith("AS_GetRecords dspReconectar usuario=maria" + Environment.NewLine, g_consola.ToString());
        }

        [Fact]
        public void ReloginRechazadoLanzaCOMExceptionConElErrorDelServidor()
        {
            // The login fails with code 1. The test then expects the reconnect after the restart
            // to log in with the same empty user and surface the server's refusal text.
            Login("");
            ReiniciarHost(true);
            var __err = Assert.Throws<COMException>(() => Grabar("dspRechazado", new byte[] { 1 }));
            Assert.Equal("Usuario no informado", __err.Message);
        }

        [Fact]
        public void ErroresLleganComoCOMException()
        {
            Login("maria");
            object __params = DBNull.Value;
            var __err = Assert.Throws<COMException>(() => Leer("dspSinDatos", ref __params));
            // The FaultException text thrown by the server arrives unchanged as the COMException
            // message.
            Assert.Equal("El proveedor dspSinDatos no tiene datos", __err.Message);
            // The host is not reopened here, so the call must fail with the inactivity message
            // instead of reconnecting.
            ReiniciarHost(false);
            __err = Assert.Throws<COMException>(() => g_servidor.AS_GetProviderNames());
            Assert.Contains("El tiempo de inactividad ha sido superado", __err.Message);
        }
    }
}
