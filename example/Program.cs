// Plays the desktop program: Example.exe applicationAlias dataBaseAlias user [password]
using System;
using KBiIncarBD;

class Program
{
    /// <summary>
    /// Flattens an object[] answer into comma-separated items. Any other value, including null,
    /// goes through Convert.ToString, which turns null into an empty string.
    /// </summary>
    static string Show(object datos) => datos is object[] lista ? string.Join(",", lista) : Convert.ToString(datos);

    static int Main(string[] args)
    {
        using (KBiIncar server = new KBiIncar())
        {
            // The application and database aliases pick the server, so they must be set before the
            // first call.
            server.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // The password is optional and is sent as an empty string when absent. A nonzero
            // result means the login was refused, and the program then exits with 1.
            int n = server.ProgramLogin(new object[] { args[2], args.Length > 3 ? args[3] : "" }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + n + " " + Show(datos) + " " + error);
            if (n != 0)
                return 1;

            n = server.Generic(new object[] { "Generic", args[2] }, out datos);
            Console.WriteLine("Generic: " + n + " " + Show(datos));

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

            // The user from args[2] is sent as the value for the @p0 placeholder.
            n = server.EjecutarSQL(new object[] { "SELECT * FROM usuarios WHERE cod_usua = @p0", args[2] }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + n + " " + Show(datos) + " " + error);

            int recs;
            object parametros = new object[] { args[2] }, owner = "";
            // Count -1, Options 0 and a null CommandText are passed. parametros and owner go by
            // ref and may come back replaced, which is why owner is printed after the call.
            object registros = server.AS_GetRecords("usuarios", -1, out recs, 0, null, ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords: " + registros + " (" + recs + ", " + owner + ")");
        }
        return 0;
    }
}
