using System;
using System.Reflection;


namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Basisklasse Update-Muster.
    /// </summary>
    public abstract class UpdateBase
    {
        #region Felder
        /// <summary>
        /// Der Namen der Klasse, welche die Basisklasse benutzt.
        /// </summary>
        protected string ClassName => GetType().Name;

        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected abstract int VersionNumber { get; }

        /// <summary>
        /// Möglicher Fehlertext, falls das das Updat fehlschlägt.
        /// </summary>
        public abstract string ErrorMessage { get; }
        #endregion

        #region Abstrakte Methoden
        /// <summary>
        /// Hauptmethode für die von den derivaten Klasseen mindestens zu implementierenden Methoden.
        /// </summary>
        public abstract bool ExecuteUpdate();
        #endregion
    }
}
