/*
 * Command-line example that creates a key file at the path given as the first argument, then
 * encrypts each further argument with it, decrypts it back, prints both and logs the decrypted
 * text. An empty argument raises a BusinessException instead, which is printed and logged as an
 * exception before the loop moves on to the next argument.
 */
using System;
using Ralsara.Criptography;
using Ralsara.ExceptionManagement;
using Ralsara.LOG;

namespace Ejemplo
{
    class Program
    {
        static void Main(string[] args)
        {
            // Only the key file path is required; given alone, the keys are created and the loop
            // runs zero times.
            if (args.Length < 1)
            {
                Console.WriteLine("Uso: Ejemplo.exe <archivo de claves> <texto> [<texto> ...]");
                return;
            }
            string archivo = args[0];
            Criptography.crearXMLclaves(archivo, "Ejemplo");
            for (int i = 1; i < args.Length; i++)
            {
                try
                {
                    if (args[i] == string.Empty)
                        throw new BusinessException("El texto " + i + " esta vacio, no se puede cifrar");
                    string cifrado = Criptography.Cifrar(args[i], archivo);
                    string descifrado = Criptography.Descifrar(cifrado, archivo);
                    Console.WriteLine("Cifrado: " + cifrado);
                    Console.WriteLine("Descifrado: " + descifrado);
                    new LogEntry(LogType.Proceso, "Ejemplo", "Program", "Main", Environment.UserName, descifrado);
                }
                catch (BusinessException ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    new LogEntry(LogType.Excepcion, "Ejemplo", "Program", "Main", Environment.UserName, ex.Message);
                }
            }
        }
    }
}
