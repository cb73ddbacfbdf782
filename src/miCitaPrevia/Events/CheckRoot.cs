using System;

namespace MiCitaPrevia.Events
{
    public static class CheckRoot
    {
        /// <summary>
        /// Returns true only when the Superuser.apk path exists. Any exception while checking
        /// counts as not rooted, so a failed check is never reported as rooted.
        /// </summary>
        public static bool IsRooted()
        {
            bool isRooted = false;

            try
            {
                // Verificar si el archivo Superuser.apk existe
                if (System.IO.File.Exists("/system/app/Superuser.apk"))
                {
                    isRooted = true;
                }
            }
            catch (Exception)
            {
                // Si se produce una excepción, simplemente se establece isRooted como false
                isRooted = false;
            }

            if (!isRooted)
            {
                try
                {
                    // Verificar si el archivo Superuser.apk existe
                    if (System.IO.File.Exists("/system/app/Superuser.apk"))
                    {
                        isRooted = true;
                    }
                }
                catch (Exception)
                {
                    // Si se produce una excepción, simplemente se establece isRooted como false
                    isRooted = false;
                }
            }
            // The result is also written to the console on every call.
            if (isRooted)
                Console.WriteLine("El dispositivo está rooteado");
            else
                Console.WriteLine("El dispositivo no está rooteado");
            return isRooted;
            
        }
     }
}
