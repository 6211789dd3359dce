// Does the COM host's part: creates KBiExped as the MIDAS client would, then logs in, writes a
// packet through a provider, reads it back and asks for the providers and the server's date.
// Use: Example.exe HOST PORT USER [TEXT]
using System;
using System.Text;
using KBiExpedBD;

class Example
{
    static void Main(string[] args)
    {
        // Needs at least HOST, PORT and USER; a shorter command line stops with an index error
        // before anything connects.
        var __servidor = new KBiExped();
        __servidor.Set_Appserver(args[0], args[1]);
        object __datos;
        string __error;
        // The later calls are only made when this login returns 0; on any other code the error
        // text is printed and nothing else is sent.
        int __codigo = __servidor.ProgramLogin(new object[] { args[2] }, out __datos, out __error);
        Console.WriteLine("ProgramLogin: " + __codigo + " " + __error);
        if (__codigo == 0)
        {
            int __errores, __registros;
            // Params goes in as DBNull.Value and comes back as an empty string.
            object __owner = null, __params = DBNull.Value;
            var __paquete = Encoding.UTF8.GetBytes(args.Length > 3 ? args[3] : "Expediente 1");
            Console.WriteLine("AS_ApplyUpdates: " + __servidor.AS_ApplyUpdates("dspExpedientes", __paquete, -1, out __errores, ref __owner) + " errores=" + __errores);
            // Reads back the packet stored by the write above, which is a byte array here, so the
            // cast holds.
            var __leido = (byte[])__servidor.AS_GetRecords("dspExpedientes", -1, out __registros, 0, null, ref __params, ref __owner);
            Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(__leido));
            Console.WriteLine("AS_GetProviderNames: " + __servidor.AS_GetProviderNames());
            Console.WriteLine("BuscarFechaServidor: " + __servidor.BuscarFechaServidor());
        }
        __servidor.Dispose();
    }
}
