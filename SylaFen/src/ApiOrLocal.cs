using System;

namespace SylaFen
{
    /// <summary>
    /// Chooses between the Web API and the local service for a search (used by frmSTOCKTT11).
    /// Mode A is an ApiServer login: the API is asked first and, when it fails or returns nothing,
    /// the local service answers instead.
    /// </summary>
    internal static class ApiOrLocal
    {
        public static bool IsModeA => QuatafenApiClient.Instance.IsLoggedIn;

        public static T Call<T>(Func<T?> api, Func<T> local, string where) where T : class
        {
            try
            {
                var r = api();
                if (r != null) return r;
            }
            catch (Exception ex) { ErrorLogger.Log(where, ex); }
            return local();
        }
    }
}
