/*
 * Each KNmSalri call runs once against SalriService, which AppServerFixture hosts inside the test
 * process, and each expected value is traced from how that service computes its answer. Every test
 * makes its own KNmSalri and disposes it through using. Each connection gets a new SalriService
 * instance (PerSession), so user and company start empty for each one. providerData and
 * providerParams are static, though, so they are shared by every test in the collection. That is
 * why each test stores under its own provider name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmSalriBD.Tests
{
    /// <summary>
    /// One short test for each call of KNmSalri, against the stand-in's service.
    /// </summary>
    [Collection("AppServer")]
    public class CallTests
    {
        /// <summary>
        /// xUnit gives every class in the "AppServer" collection the same fixture instance, so all
        /// of them use one host and one port.
        /// </summary>
        private AppServerFixture server;

        public CallTests(AppServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void ProgramLoginSendsTheUserBackOrTheServerError()
        {
            using (KNmSalri salri = server.Connect())
            {
                Object dataOut;
                String error;
                // The server returns 0 and pDataOUT = {user} for a non-empty first string; ""
                // takes the IsNullOrEmpty branch, which returns 1 with its error text, and the
                // test expects that text back in error.
                Assert.Equal(0, salri.ProgramLogin(new Object[] { "maria" }, out dataOut, out error));
                Assert.Equal(new Object[] { "maria" }, dataOut);
                Assert.Equal(1, salri.ProgramLogin(new Object[] { "" }, out dataOut, out error));
                Assert.Equal("No user was given", error);
            }
        }

        [Fact]
        public void Generic()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object dataOut;
                // The server clones and reverses the array: {"a", {1, "b"}} becomes {{1, "b"},
                // "a"} and returns its length, 2. The nested object[] inside an object slot only
                // serializes because of KnownTypesSerializerOperationBehavior.
                Assert.Equal(2, salri.Generic(new Object[] { "a", new Object[] { 1, "b" } }, out dataOut));
                Assert.Equal(new Object[] { new Object[] { 1, "b" }, "a" }, dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                // The server returns its own DateTime.Now on the same machine, so a window of one
                // minute either side is enough.
                Assert.InRange(salri.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            // ActualizarSalidas returns nothing, so the test reads the line the server's Print
            // writes to the console. This works because the service runs in this process.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            using (KNmSalri salri = server.Login("salidas"))
            {
                Console.SetOut(printed);
                try
                {
                    salri.ActualizarSalidas("P01");
                }
                finally
                {
                    // The console is restored in finally, so a failing call cannot leave other
                    // tests' output redirected.
                    Console.SetOut(console);
                }
            }
            // Format renders the arguments pStCodProg, user and company as {P01, salidas, null};
            // company is null because this session never called AsignaEmpresa.
            Assert.Contains("ActualizarSalidas {P01, salidas, null}", printed.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object dataOut;
                salri.BuscarPathProgramaArreglo(new Object[] { "P01", "P02" }, "-a", "T", "U", out dataOut);
                // The server builds pArrPrograma[i] + ".exe " + pStParams, so "P01" with "-a"
                // gives "P01.exe -a"; the two user arguments are only printed.
                Assert.Equal(new Object[] { "P01.exe -a", "P02.exe -a" }, dataOut);
            }
        }

        [Fact]
        public void GenerarRMT()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                // GenerarRMT returns pDataIN.Length, which is 3 here.
                Assert.Equal(3, salri.GenerarRMT(new Object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void AsignaEmpresaIsSeenByEjecutarSQL()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                // company is a field of this session's service instance, so both calls must go
                // through the same KNmSalri; a new connection would see company as null.
                salri.AsignaEmpresa(new Object[] { "ACME" });
                Object dataOut;
                String error;
                salri.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error);
                Assert.Equal(new Object[] { "SELECT 1", "ACME" }, dataOut);
            }
        }

        [Fact]
        public void EjecutarSQLReturnsTheAnswerOrTheServerError()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object dataOut;
                String error;
                Assert.Equal(0, salri.EjecutarSQL(new Object[] { "SELECT 2" }, out dataOut, out error));
                // A fresh session has no company, so EjecutarSQL returns {sql, null}; "" then
                // takes the IsNullOrEmpty branch, which returns 1.
                Assert.Equal(new Object[] { "SELECT 2", null }, dataOut);
                Assert.Equal(1, salri.EjecutarSQL(new Object[] { "" }, out dataOut, out error));
                Assert.Equal("No SQL text was given", error);
            }
        }

        [Fact]
        public void AS_ApplyUpdatesThenAS_GetRecordsGivesTheDataBack()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object delta = new Object[] { 1, new Object[] { "a", "b" } };
                Object ownerData = null;
                Object parameters = new Object[] { "p" };
                Int32 errorCount;
                Int32 recsOut;
                // The server stores delta under "records" and returns null; the test expects
                // KNmSalri to hand that null back as DBNull.Value.
                Assert.Equal(DBNull.Value, salri.AS_ApplyUpdates("records", delta, 0, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);
                Assert.Equal(delta, salri.AS_GetRecords("records", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                // RecsOut is the stored array's length: {1, {"a", "b"}} gives 2, and a value that
                // is not an array would give 1.
                Assert.Equal(2, recsOut);
            }
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object ownerData = null;
                Int32 errorCount;
                salri.AS_ApplyUpdates("names", 1, 0, out errorCount, ref ownerData);
                // The provider store is static, so the list also holds names stored by other
                // tests; the check therefore looks for one entry and does not compare the whole
                // list.
                Assert.Contains("names", ((String)salri.AS_GetProviderNames()).Split(','));
            }
        }

        [Fact]
        public void AS_ExecuteThenAS_GetParams()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object parameters = new Object[] { "x", 2 };
                Object ownerData = null;
                salri.AS_Execute("execute", "UPDATE", ref parameters, ref ownerData);
                // AS_Execute sets OwnerData to CommandText and stores Params under "execute",
                // where AS_GetParams then finds it.
                Assert.Equal("UPDATE", ownerData);
                Assert.Equal(parameters, salri.AS_GetParams("execute", ref ownerData));
            }
        }

        [Fact]
        public void AS_DataRequest()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                // AS_DataRequest and AS_RowRequest echo their input, so the array should arrive
                // back intact.
                Assert.Equal(new Object[] { "a", 1 }, salri.AS_DataRequest("data", new Object[] { "a", 1 }));
            }
        }

        [Fact]
        public void AS_RowRequest()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object ownerData = null;
                Assert.Equal(new Object[] { "row" }, salri.AS_RowRequest("row", new Object[] { "row" }, 0, ref ownerData));
            }
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            KNmSalri salri = server.Login("maria");
            salri.Dispose();
            // After Dispose, the test expects a call to fail with a COMException whose message
            // names ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => salri.BuscarFechaServidor()).Message);
        }
    }
}
