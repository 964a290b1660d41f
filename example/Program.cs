// A client program's part: mono Example.exe HOST:PORT SERVICE USER
using System;
using KNmSalriBD;

namespace Example
{
    public static class Program
    {
        public static void Main(String[] args)
        {
            // A client program creates KNmSalriBD.KNmSalri by COM; with no COM here, directly.
            KNmSalri salri = new KNmSalri();
            salri.Set_Appserver(args[0], args[1]);
            Object dataOut;
            String error;
            Int32 result = salri.ProgramLogin(new Object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result);
            Console.WriteLine("pDataOUT: " + (dataOut is Object[] ? String.Join(", ", (Object[])dataOut) : dataOut));
            Console.WriteLine("Error: " + error);
            Console.WriteLine("BuscarFechaServidor: " + salri.BuscarFechaServidor());
            salri.Dispose();
        }
    }
}
