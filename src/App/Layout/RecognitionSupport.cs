/*
 * Maps recognition languages and recognition modules to OCR kind flags, then checks or enforces
 * the licenses those flags need. GetOcrKindForLanguage and GetOcrKindForModule produce the flags
 * that IsOcrKindLicensed tests and RequireLicenseForOcrKind enforces. Every license query in this
 * class calls ImGearLicense.ႤႤ and then ImGearLicense.ႳႥ, and the class keeps no fields of its own
 * between calls. A separate TextRange struct holds a page index and a start/end pair whose
 * difference is exposed as Length.
 */
using ImageGear.Core;
using ImageGear.Recognition;
using Recognition.Interop;
using Resources;

namespace App.Layout
{
	/// <summary>
	/// Every member is static, so the class is never instantiated.
	/// </summary>
	internal sealed class RecognitionSupport
	{
		/// <summary>
		/// Returns OCR_ASIAN for JPN, CHT, KRN and CHS, and OCR for every other listed value. Any
		/// value with no case returns NONE, so IsOcrKindLicensed treats such a language as needing
		/// no OCR license.
		/// </summary>
		internal static OcrFlags GetOcrKindForLanguage(ImGearRecLanguage language)
		{
			switch (language)
			{
			case ImGearRecLanguage.SHO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MAY:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MOH:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SRB:
				return OcrFlags.OCR;
			case ImGearRecLanguage.NAH:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BUG:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TAG:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MOL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.INT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.DUT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ENG:
				return OcrFlags.OCR;
			case ImGearRecLanguage.JPN:
				return OcrFlags.OCR_ASIAN;
			case ImGearRecLanguage.SML:
				return OcrFlags.OCR;
			case ImGearRecLanguage.POL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CHA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CHT:
				return OcrFlags.OCR_ASIAN;
			case ImGearRecLanguage.ROY:
				return OcrFlags.OCR;
			case ImGearRecLanguage.IDO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TUR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SLN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GAL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SMS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GER:
				return OcrFlags.OCR;
			case ImGearRecLanguage.DAN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MAO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.NOR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ESK:
				return OcrFlags.OCR;
			case ImGearRecLanguage.HAN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.OCC:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BAS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.QUE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.RHA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FAR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MLN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ROM:
				return OcrFlags.OCR;
			case ImGearRecLanguage.RUA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GUA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SUN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.LTN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.PRO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BRE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CZH:
				return OcrFlags.OCR;
			case ImGearRecLanguage.LAT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CHE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KUR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ALB:
				return OcrFlags.OCR;
			case ImGearRecLanguage.WEN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.XHO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SWZ:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SMI:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FRE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CRW:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TAH:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GLS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.RUS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ZAP:
				return OcrFlags.OCR;
			case ImGearRecLanguage.HUN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FRU:
				return OcrFlags.OCR;
			case ImGearRecLanguage.WEL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ICE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CHU:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SAM:
				return OcrFlags.OCR;
			case ImGearRecLanguage.LIT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SRL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GLI:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BRA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CRO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GRE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.LUX:
				return OcrFlags.OCR;
			case ImGearRecLanguage.LUB:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BEL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FRI:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SWA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ZUL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SOM:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TUN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KIK:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ESP:
				return OcrFlags.OCR;
			case ImGearRecLanguage.POR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KRN:
				return OcrFlags.OCR_ASIAN;
			case ImGearRecLanguage.SAR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MLG:
				return OcrFlags.OCR;
			case ImGearRecLanguage.RUN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FIJ:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CHS:
				return OcrFlags.OCR_ASIAN;
			case ImGearRecLanguage.SMN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.VIS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BLA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SLK:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TON:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KON:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SOT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.GAN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.FIN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.OJI:
				return OcrFlags.OCR;
			case ImGearRecLanguage.ITA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.IND:
				return OcrFlags.OCR;
			case ImGearRecLanguage.AFR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.EST:
				return OcrFlags.OCR;
			case ImGearRecLanguage.NYA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.PAP:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MIN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KPE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.AYM:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SPA:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MAC:
				return OcrFlags.OCR;
			case ImGearRecLanguage.TIN:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SIO:
				return OcrFlags.OCR;
			case ImGearRecLanguage.UKR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KAW:
				return OcrFlags.OCR;
			case ImGearRecLanguage.SWE:
				return OcrFlags.OCR;
			case ImGearRecLanguage.COR:
				return OcrFlags.OCR;
			case ImGearRecLanguage.PID:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BUL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.WOL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.CAT:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KAS:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MAL:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MLY:
				return OcrFlags.OCR;
			case ImGearRecLanguage.KAB:
				return OcrFlags.OCR;
			case ImGearRecLanguage.BEM:
				return OcrFlags.OCR;
			case ImGearRecLanguage.HAW:
				return OcrFlags.OCR;
			case ImGearRecLanguage.MIA:
				return OcrFlags.OCR;
			}
			// Reached only for values with no case above. NONE has neither bit set, so
			// IsOcrKindLicensed returns true for it and RequireLicenseForOcrKind does nothing.
			return OcrFlags.NONE;
		}

		/// <summary>
		/// ASN maps to OCR_ASIAN, and FRX, PLUS3W, PLUS2W, MTX, MOR and DOT map to OCR. SPL, TXT,
		/// IMF, RSD, CHR, IMG, MGR, DCM and any unlisted module map to NONE, so only the first two
		/// groups lead to a license check in the methods below.
		/// </summary>
		internal static OcrFlags GetOcrKindForModule(ImGearRecModule module)
		{
			OcrFlags e;
			switch (module)
			{
			case ImGearRecModule.SPL:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.ASN:
				e = OcrFlags.OCR_ASIAN;
				break;
			case ImGearRecModule.FRX:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.PLUS3W:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.PLUS2W:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.MTX:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.MOR:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.TXT:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.IMF:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.DOT:
				e = OcrFlags.OCR;
				break;
			case ImGearRecModule.RSD:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.CHR:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.IMG:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.MGR:
				e = OcrFlags.NONE;
				break;
			case ImGearRecModule.DCM:
				e = OcrFlags.NONE;
				break;
			// Unknown modules fall back to NONE, the same as the listed modules that need no OCR
			// license.
			default:
				e = OcrFlags.NONE;
				break;
			}
			return e;
		}

		/// <summary>
		/// Returns whatever ႳႥ reports right after ႤႤ has been called with this code and 10.
		/// CheckBaseLicenses repeats the same pair inline instead of calling this method.
		/// </summary>
		private static bool HasLicense(Licensing.LicenseCode code)
		{
			ImGearLicense.ႤႤ(code, 10);
			return ImGearLicense.ႳႥ();
		}

		/// <summary>
		/// Tests each bit separately, so a combined value needs both licenses. For example, with
		/// OCR | OCR_ASIAN and only InternationalOCR held, the first test passes and the second
		/// returns false. NONE skips both tests and returns true without querying any license.
		/// </summary>
		internal static bool IsOcrKindLicensed(OcrFlags flags)
		{
			// Because && short-circuits, HasLicense runs only when the OCR bit is set.
			if ((flags & OcrFlags.OCR) != OcrFlags.NONE && 
				!HasLicense(Licensing.LicenseCode.InternationalOCR))
			{
				return false;
			}
			// The Asian license is queried only when the OCR_ASIAN bit is set and the OCR test
			// above did not already return false.
			if ((flags & OcrFlags.OCR_ASIAN) != OcrFlags.NONE && 
				!HasLicense(Licensing.LicenseCode.AsianOCR))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Throws a NO_LICENSE error when the license is missing; otherwise it returns normally.
		/// </summary>
		private static void RequireLicense(Licensing.LicenseCode code, string message)
		{
			if (!HasLicense(code))
			{
				// The error text is the caller's message followed by the StringTable entry
				// 1539843558.
				ImGearException.ThrowError(ImGearErrorCodes.NO_LICENSE, message + StringTable.GetString(1539843558));
			}
		}

		/// <summary>
		/// This is the throwing counterpart of IsOcrKindLicensed. The OCR check runs first, so with
		/// both bits set and neither license held, the error comes from the InternationalOCR check
		/// and the Asian check is never reached. NONE returns without any check.
		/// </summary>
		internal static void RequireLicenseForOcrKind(OcrFlags flags)
		{
			if ((flags & OcrFlags.OCR) != OcrFlags.NONE)
			{
				// This message is read from LocalStringTable, while the Asian branch and
				// RequireLicense read from StringTable.
				RequireLicense(Licensing.LicenseCode.InternationalOCR, 
					Resources.LocalStringTable.GetString(1539843558));
			}
			if ((flags & OcrFlags.OCR_ASIAN) != OcrFlags.NONE)
			{
				RequireLicense(Licensing.LicenseCode.AsianOCR, 
					Resources.StringTable.GetString(1539843559));
			}
		}

		/// <summary>
		/// Both licenses are queried, InternationalOCR first and then AsianOCR, before either
		/// result is tested. The method throws only when neither license is held, so holding either
		/// one is enough to return normally.
		/// </summary>
		internal static void CheckBaseLicenses()
		{
			ImGearLicense.ႤႤ(Licensing.LicenseCode.InternationalOCR, 10);
			bool hasInternational = ImGearLicense.ႳႥ();
			ImGearLicense.ႤႤ(Licensing.LicenseCode.AsianOCR, 10);
			bool hasAsian = ImGearLicense.ႳႥ();
			// These nested ifs act as one test of !hasInternational && !hasAsian.
			if (!hasInternational)
			{
				if (!hasAsian)
				{
					ImGearException.ThrowError(ImGearErrorCodes.NO_LICENSE, 
						StringTable.GetString(1539843558));
				}
			}
		}

		/// <summary>
		/// Maps each of the three listed features to one license code. Any other feature value
		/// returns false rather than throwing.
		/// </summary>
		internal static bool IsFeatureLicensed(ImGearRecLicenseFeature feature)
		{
			switch (feature)
			{
			case ImGearRecLicenseFeature.Ocr:
				return HasLicense(Licensing.LicenseCode.InternationalOCR);
			case ImGearRecLicenseFeature.AsianOcr:
				return HasLicense(Licensing.LicenseCode.AsianOCR);
			case ImGearRecLicenseFeature.FormattedOutput:
				return HasLicense(Licensing.LicenseCode.FormattedOutput);
			}
			return false;
		}
	}
}

namespace App.Layout
{
	/// <summary>
	/// A mutable struct holding a page index and a start/end pair. Because a struct is copied on
	/// assignment, setting a property on a copy leaves the original unchanged. A default value has
	/// all three fields at zero and a Length of 0.
	/// </summary>
	internal struct TextRange
	{
		internal int PageIndex
		{
			get
			{
				return this.pageIndex;
			}
			set
			{
				this.pageIndex = value;
			}
		}

		internal int Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		/// <summary>
		/// End has only a setter, so its value can be seen only through Length.
		/// </summary>
		internal int End
		{
			set
			{
				this.end = value;
			}
		}

		/// <summary>
		/// Computed as end minus start with no range check, so it goes negative when End is below
		/// Start. For example, Start 3 and End 8 give 5, while Start 10 and End 4 give -6.
		/// </summary>
		internal int Length
		{
			get
			{
				return this.end - this.start;
			}
		}

		private int pageIndex;
		private int start;
		private int end;
	}
}
