/*
 * Runs the KBiIncar client against the in-process AppServer over net.tcp. xUnit builds a new
 * instance for each test, so each test gets its own host and client, and Dispose closes both. Most
 * tests log in and then compare the client's answer with what the server stub builds from its
 * input. That pins down how the client converts arguments such as DBNull and null, and answers
 * such as null. The remaining tests cover a call without Set_Appserver, a server fault, a server
 * restart and disposal, each of which reaches the test as a COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiIncarBD;
using KBiIncarServer;
using Xunit;

public class KBiIncarTests : IDisposable
{
    const string App = "nomina", Db = "kactus", Prov = "usuarios";
    /// <summary>
    /// Start reads KBIINCAR_APPSERVER, which the static constructor sets before any instance
    /// exists. The field is not readonly because the restart test replaces the host.
    /// </summary>
    ServiceHost host = AppServer.Start(App, Db);
    readonly KBiIncar server = new KBiIncar();

    static KBiIncarTests()
    {
        // Port 0 lets the system pick a free loopback port, and the listener is stopped at once so
        // the hosts can bind it. Every test in the class reuses this port, so each host must be
        // closed in Dispose before the next test starts its own.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("KBIINCAR_APPSERVER", "net.tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        listener.Stop();
    }

    public void Dispose()
    {
        server.Dispose();
        host.Close();
    }

    KBiIncar Login()
    {
        // The stub serves a session only after ProgramLogin has succeeded on it, so every test
        // that needs an answer goes through here.
        server.Set_Appserver(App, Db);
        object datos;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        return server;
    }

    [Fact]
    public void ProgramLogin_accepts_a_user_and_refuses_an_empty_one()
    {
        server.Set_Appserver(App, Db);
        object datos;
        string error;
        Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out datos, out error));
        Assert.Equal("El usuario es obligatorio", error);
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        Assert.Equal(new object[] { "ana", "clave" }, (object[])datos);
    }

    [Fact]
    public void Generic_sends_DBNull_as_one_empty_string()
    {
        object datos;
        // DBNull reaches the stub as the one-element array {""}. The stub echoes it and returns
        // its length, 1.
        Assert.Equal(1, Login().Generic(DBNull.Value, out datos));
        Assert.Equal(new object[] { "" }, (object[])datos);
    }

    [Fact]
    public void BuscarFechaServidor_returns_the_server_clock()
    {
        Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_reaches_the_server()
    {
        Login().ActualizarSalidas("PRG01");
        // Recibido is static and keeps entries from every test, so the check looks for the entry
        // rather than at the last one.
        Assert.Contains("ActualizarSalidas PRG01", AppServer.Recibido);
    }

    [Fact]
    public void AsignaEmpresa_reaches_the_server()
    {
        Login().AsignaEmpresa(new object[] { "EMP02", 7 });
        Assert.Contains("AsignaEmpresa EMP02,7", AppServer.Recibido);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_returns_the_server_array()
    {
        object datos;
        Login().BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", "ana", out datos);
        Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])datos);
    }

    [Fact]
    public void GenerarRMT_returns_the_server_result()
    {
        Assert.Equal(3, Login().GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void EjecutarSQL_returns_result_data_and_error()
    {
        object datos;
        string error;
        // The stub returns the array's length, 2, and echoes the array back.
        Assert.Equal(2, Login().EjecutarSQL(new object[] { "SELECT 1 WHERE @p0 = 1", 1 }, out datos, out error));
        Assert.Equal(new object[] { "SELECT 1 WHERE @p0 = 1", 1 }, (object[])datos);
        Assert.Equal("", error);
    }

    [Fact]
    public void AS_ApplyUpdates_turns_a_null_answer_into_DBNull()
    {
        int errores;
        object owner = "o";
        // The stub returns null and sets owner to Join(provider, delta, MaxErrors), which gives
        // "usuarios:delta:5".
        Assert.Equal(DBNull.Value, Login().AS_ApplyUpdates(Prov, "delta", 5, out errores, ref owner));
        Assert.Equal(0, errores);
        Assert.Equal(Prov + ":delta:5", owner);
    }

    [Fact]
    public void AS_GetRecords_sends_null_CommandText_and_DBNull_Params_as_empty_strings_and_clears_Params()
    {
        int recs;
        object parametros = DBNull.Value, owner = "o";
        // Trace: CommandText arrives as "", and Params as {""}, so RecsOut is 1. Join("usuarios",
        // "", -1, 0, "") gives "usuarios::-1:0:", whereas a null CommandText would have printed as
        // "null".
        Assert.Equal(Prov + "::-1:0:", Login().AS_GetRecords(Prov, -1, out recs, 0, null, ref parametros, ref owner));
        Assert.Equal(1, recs);
        Assert.Equal(Prov, owner);
        parametros = new object[] { "p" };
        server.AS_GetRecords(Prov, -1, out recs, 0, "c", ref parametros, ref owner);
        // The stub never assigns Params, so this empty string is set by the client.
        Assert.Equal("", parametros);
    }

    [Fact]
    public void AS_DataRequest_sends_DBNull_as_one_empty_string()
    {
        Assert.Equal(Prov + ":", Login().AS_DataRequest(Prov, DBNull.Value));
    }

    [Fact]
    public void AS_GetProviderNames_returns_the_server_answer()
    {
        // Start stored the aliases joined by a comma, giving "nomina,kactus".
        Assert.Equal(App + "," + Db, Login().AS_GetProviderNames());
    }

    [Fact]
    public void AS_GetParams_returns_answer_and_owner_data()
    {
        object owner = "o";
        // The answer uses the incoming owner "o" before the stub replaces owner with the provider
        // name.
        Assert.Equal(Prov + ":o", Login().AS_GetParams(Prov, ref owner));
        Assert.Equal(Prov, owner);
    }

    [Fact]
    public void AS_RowRequest_returns_answer_and_owner_data()
    {
        object owner = "o";
        Assert.Equal(Prov + ":fila:2", Login().AS_RowRequest(Prov, "fila", 2, ref owner));
        Assert.Equal(Prov, owner);
    }

    [Fact]
    public void AS_Execute_returns_owner_data()
    {
        object parametros = "p", owner = "o";
        Login().AS_Execute(Prov, "borrar", ref parametros, ref owner);
        Assert.Equal(Prov + ":borrar:p", owner);
    }

    [Fact]
    public void A_call_before_Set_Appserver_fails_with_a_COMException()
    {
        object datos;
        string error;
        // With no alias pair set, each kind of call tested here fails on the client side.
        Assert.Throws<COMException>(() => server.ProgramLogin(new object[] { "ana" }, out datos, out error));
        Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out datos));
        Assert.Throws<COMException>(() => server.AS_GetProviderNames());
    }

    [Fact]
    public void A_server_fault_reaches_the_caller_with_its_text()
    {
        server.Set_Appserver(App, Db);
        object datos;
        string error;
        // The session exists but has not logged in, so Check raises a FaultException, and its text
        // reaches the caller as the COMException message.
        Assert.Equal("La sesion no ha hecho ProgramLogin", Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out datos)).Message);
        Assert.Equal("La sesion no ha hecho ProgramLogin", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "x" }, out datos, out error)).Message);
        Assert.Equal("La sesion no ha hecho ProgramLogin", Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);
    }

    [Fact]
    public void After_a_server_restart_calls_reconnect_and_replay_the_login()
    {
        Login();
        host.Close();
        host = AppServer.Start(App, Db);
        object datos;
        string error;
        // The new host starts a new session whose logged flag is false. The result 1, the length
        // of {"x"}, can come back only if the client reconnected and sent ProgramLogin again.
        Assert.Equal(1, server.EjecutarSQL(new object[] { "x" }, out datos, out error));

        host.Close();
        host = AppServer.Start(App, Db);
        int recs;
        object parametros = new object[] { "p" }, owner = "o";
        // After a second restart: Join("usuarios", "c", -1, 0, "p") gives "usuarios:c:-1:0:p".
        Assert.Equal(Prov + ":c:-1:0:p", server.AS_GetRecords(Prov, -1, out recs, 0, "c", ref parametros, ref owner));
    }

    [Fact]
    public void Dispose_closes_the_channel()
    {
        Login().Dispose();
        object datos;
        // Once the client is disposed, the call fails with a COMException whose message begins
        // with the full type name of ObjectDisposedException.
        Assert.StartsWith(typeof(ObjectDisposedException).FullName, Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out datos)).Message);
    }
}
