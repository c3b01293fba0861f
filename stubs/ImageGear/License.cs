// Stands in for the outside core imaging library: its licence checks. Nothing is licensed by
// default and the library is in evaluation mode; only the test assembly can change that, through
// the internal members below. There are no keys and nothing outside the process grants a licence.
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>Licensed parts that can be asked about.</summary>
    public enum LicenseCode
    {
        InternationalOCR,
        AsianOCR,
        FormattedOutput
    }
}

namespace ImageGear.Core
{
    public static class ImGearLicense
    {
        private static readonly object sync = new object();
        private static readonly HashSet<Licensing.LicenseCode> granted = new HashSet<Licensing.LicenseCode>();
        private static bool evaluation = true;

        // The selection is per thread, so a select-then-ask pair is not split by another thread.
        [ThreadStatic]
        private static Licensing.LicenseCode selected;
        [ThreadStatic]
        private static bool hasSelection;

        /// <summary>Selects the code that the next ႳႥ call answers for. The second argument is
        /// not used by the stand-in.</summary>
        public static void ႤႤ(Licensing.LicenseCode code, int n)
        {
            selected = code;
            hasSelection = true;
        }

        /// <summary>Whether the code selected by the last ႤႤ call on this thread is granted;
        /// false when nothing was selected.</summary>
        public static bool ႳႥ()
        {
            lock (sync)
            {
                return hasSelection && granted.Contains(selected);
            }
        }

        public static bool IsEvaluation()
        {
            lock (sync)
            {
                return evaluation;
            }
        }

        /// <summary>Refuses while no code is granted: throws NO_LICENSE when throwIfMissing is
        /// true, otherwise returns false.</summary>
        public static bool VerifyLicense(bool throwIfMissing)
        {
            bool any;
            lock (sync)
            {
                any = granted.Count > 0;
            }
            if (!any && throwIfMissing)
            {
                ImGearException.ThrowError(ImGearErrorCodes.NO_LICENSE, "No licence is granted.");
            }
            return any;
        }

        // Test-only controls.
        internal static void Grant(Licensing.LicenseCode code)
        {
            lock (sync)
            {
                granted.Add(code);
            }
        }

        internal static void Revoke(Licensing.LicenseCode code)
        {
            lock (sync)
            {
                granted.Remove(code);
            }
        }

        internal static void SetEvaluation(bool value)
        {
            lock (sync)
            {
                evaluation = value;
            }
        }
    }

    /// <summary>A licence registration handle. Registering grants nothing.</summary>
    public sealed class TransparentLicense
    {
        public TransparentLicense(string name, string text)
        {
        }

        public void SetLicense(string resourcePath)
        {
        }
    }
}
