/*
 * Keeps a managed list of recognition zones for one page and keeps it in step with the native
 * recognizer's zone list. LoadZones reads the native zones into ImGearRecZone objects, and
 * SaveZones replaces all native zones with the managed ones in list order. The detection and
 * location methods prepare the native zones, then run the native routine with the recognition's
 * native callback switched on. They then reload the managed list through Refresh. SetPage must be
 * called before any member that uses the page handle.
 */
using System;
using System.Collections;


using ImageGear.Core;
using Recognition.Interop;
using App.Layout;
using ImageHeaders;
using Resources;

namespace ImageGear.Recognition
{
	/// <summary>
	/// Declares the array of recognition zones.
	/// </summary>
	public sealed class ImGearRecZoneCollection : ImGearRecSettingsCollectionObjectBase
	{
		private readonly ImGearRecognition recognition;
		private ImGearRecPage m_page;
		/// <summary>
		/// Delegate handed to native code as CheckFunction, kept in a field so it stays referenced
		/// while this collection is alive.
		/// </summary>
		private WordCheckCallback m_checkWordCallback;
		private ArrayList m_zones = new ArrayList();

		internal ImGearRecZoneCollection(NativeContext context, ImGearRecognition recognition)
		{
			SetSettingsHandle(context);
			this.recognition = recognition;
		}

		internal void SetPage(ImGearRecPage page)
		{
			m_page = page;
		}

		/// <summary>
		/// Reloads the managed list from the page with the default filling method.
		/// </summary>
		internal void Refresh()
		{
			LoadZones(ImGearRecFillingMethod.DEFAULT);
		}

		internal void LoadZones(ImGearRecFillingMethod method)
		{
			m_zones.Clear();

			int count;

			int iApiRet = NativeRecognizer.kRecGetZoneCount(m_page.GetHandle(), out count);

			RecognitionHelper.ThrowIfError(iApiRet);

			// A page with no zones gets the native OCR zones copied in and the count read again,
			// so the list is filled from those zones.
			if (count == 0)
			{
				iApiRet = NativeRecognizer.kRecCopyOCRZones(m_page.GetHandle());

				RecognitionHelper.ThrowIfError(iApiRet);

				iApiRet = NativeRecognizer.kRecGetZoneCount(m_page.GetHandle(), out count);

				RecognitionHelper.ThrowIfError(iApiRet);
			}

			ZoneInfo info = new ZoneInfo();

			for (int i = 0; i < count; i++)
			{
				iApiRet = NativeRecognizer.kRecGetZoneInfo(m_page.GetHandle(), ImageIndex.II_CURRENT, ref info, i);

				RecognitionHelper.ThrowIfError(iApiRet);

				ImGearRecZone zone = new ImGearRecZone();

				RecognitionHelper.CopyFromNative(ref info.rectBBox, zone.Rect);

				zone.Type = info.zoneType;
				zone.Checking = (ImGearRecZoneCheckingFlags)info.chk_control;
				// Native values outside the enum fall back. The filling method takes the caller's
				// method (DEFAULT from Refresh, NO_OCR from LoadFromFile), and the module becomes
				// AUTO.
				zone.FillingMethod = Enum.IsDefined(typeof(ImGearRecFillingMethod), info.FillingMethod) ? info.FillingMethod : method;
				zone.RecognitionModule = Enum.IsDefined(typeof(ImGearRecRecognitionModule), info.RecognitionModule) ? info.RecognitionModule : ImGearRecRecognitionModule.AUTO;
				zone.Filter = info.filter;
				zone.UserDictionarySection = info.chk_sect;

				m_zones.Add(zone);
			}
		}


		/// <summary>
		/// Native callback target: idx is the zone's native position, which matches its list index
		/// because SaveZones inserts in list order. An idx past the list end leaves the opinion
		/// UNRESOLVED, and the method always returns 0.
		/// </summary>
		internal int OnCheckWord(int idx, string word, out ImGearRecCheckWordOpinion opRes, IntPtr data)
		{
			opRes = ImGearRecCheckWordOpinion.UNRESOLVED;

			if (idx < m_zones.Count)
			{
				ImGearRecCheckWordEventArgs recCheckWordEventArgs = new ImGearRecCheckWordEventArgs(word);

				((ImGearRecZone)m_zones[idx]).RaiseCheckWord(recCheckWordEventArgs);

				opRes = recCheckWordEventArgs.Opinion;
			}

			return 0;
		}

		internal void NormalizeRect(ImGearRecZone zone)
		{
			// An all-zero rectangle is widened in place to the whole image. For an 800x600 image
			// it becomes Left 0, Top 0, Right 799, Bottom 599.
			if (zone.Rect.Right == 0 && zone.Rect.Bottom == 0 &&
				zone.Rect.Left == 0 && zone.Rect.Top == 0)
			{
				zone.Rect.Right = m_page.Image.Width - 1;
				zone.Rect.Bottom = m_page.Image.Height - 1;
			}
		}


		internal void SaveZones()
		{
			int iApiRet = NativeRecognizer.kRecDeleteAllZones(m_page.GetHandle());

			RecognitionHelper.ThrowIfError(iApiRet);

			// One ZoneInfo is reused for every zone. Each branch below sets CheckFunction, so no
			// earlier zone's callback carries over.
			ZoneInfo recZoneInfo = new ZoneInfo();

			// A single delegate is shared by all zones that use word checking, and it is created
			// only if at least one zone needs it.
			m_checkWordCallback = null;

			for (int i = 0; i < m_zones.Count; i++)
			{
				if (((ImGearRecZone)m_zones[i]).CheckWordIsUsed)
				{
					if (m_checkWordCallback == null)
						m_checkWordCallback = new WordCheckCallback(this.OnCheckWord);

					recZoneInfo.CheckFunction = m_checkWordCallback;
				}
				else
					recZoneInfo.CheckFunction = null;

				ImGearRecZone zone = (ImGearRecZone)m_zones[i];

				NormalizeRect(zone);

				RecognitionHelper.CopyToNative(zone.Rect, ref recZoneInfo.rectBBox);

				recZoneInfo.zoneType = zone.Type;
				recZoneInfo.chk_control = (uint)zone.Checking;
				recZoneInfo.FillingMethod = zone.FillingMethod;
				recZoneInfo.RecognitionModule = zone.RecognitionModule;
				recZoneInfo.filter = zone.Filter;
				recZoneInfo.chk_sect = zone.UserDictionarySection;

				iApiRet = NativeRecognizer.kRecInsertZone(m_page.GetHandle(), ImageIndex.II_CURRENT, ref recZoneInfo, i);

				RecognitionHelper.ThrowIfError(iApiRet);
			}
		}



		public ImGearRecZone this[int index]
		{
			get
			{
				return (ImGearRecZone)m_zones[index];
			}
		}

		public int Count
		{
			get
			{
				return m_zones.Count;
			}
		}

		/// <summary>
		/// The public edit methods change only the managed list. The native zones change when
		/// SaveZones runs, through DetectFillingMethod or SaveToFile.
		/// </summary>
		public void Clear()
		{
			m_zones.Clear();
		}

		public void Add(ImGearRecZone zone)
		{
			m_zones.Add(zone);
		}

		public void Insert(int index, ImGearRecZone zone)
		{
			m_zones.Insert(index, zone);
		}

		public void RemoveAt(int index)
		{
			m_zones.RemoveAt(index);
		}

		public void Remove(ImGearRecZone zone)
		{
			m_zones.Remove(zone);
		}

		public void DetectFillingMethod()
		{
			// Saving first means zone edits reach the native side before detection. Refresh then
			// replaces the list with the detected filling methods.
			SaveZones();

			try
			{
				recognition.SetNativeCallback(true);

				int iApiRet = NativeRecognizer.kRecDetectFillingMethod(base.GetSettingsHandle().GetHandle(), m_page.GetHandle(), IntPtr.Zero);

				RecognitionHelper.ThrowIfError(iApiRet);
			}
			finally
			{
				// The finally block turns the callback off even when the native call throws.
				recognition.SetNativeCallback(false);
			}

			Refresh();
		}

		/// <summary>
		/// Native zones are cleared and located over the whole page, so unsaved managed edits are
		/// discarded.
		/// </summary>
		public void Locate()
		{
			RecognitionHelper.TraceNote(StringTable.GetString(1539843582));

			try
			{
				recognition.SetNativeCallback(true);

				int iApiRet = NativeRecognizer.kRecDeleteAllZones(m_page.GetHandle());

				RecognitionHelper.ThrowIfError(iApiRet);

				iApiRet = NativeRecognizer.kRecLocateZones(base.GetSettingsHandle().GetHandle(), m_page.GetHandle());

				RecognitionHelper.ThrowIfError(iApiRet);

				iApiRet = NativeRecognizer.kRecCopyOCRZones(m_page.GetHandle());

				RecognitionHelper.ThrowIfError(iApiRet);
			}
			finally
			{
				recognition.SetNativeCallback(false);
			}

			RecognitionHelper.TraceNote(StringTable.GetString(1539843569));

			Refresh();
		}

		public void Locate(ImGearRectangle rect)
		{
			int iApiRet = NativeRecognizer.kRecDeleteAllZones(m_page.GetHandle());

			RecognitionHelper.ThrowIfError(iApiRet);

			// The requested area is clipped to the image bounds. A rectangle hanging past the
			// right edge is cut at the image width.
			ImGearRectangle rcImage = new ImGearRectangle(m_page.Image.Width, m_page.Image.Height);

			rcImage.Intersect(rect);

			ZoneInfo info = new ZoneInfo();

			NativeRecognizer.kRecInitZone(ref info);

			// A single DOCUMENT zone at index 0 marks the area that kRecLocateZones works within.
			info.zoneType = ImGearRecZoneType.DOCUMENT;

			RecognitionHelper.CopyToNative(rcImage, ref info.rectBBox);

			iApiRet = NativeRecognizer.kRecInsertZone(m_page.GetHandle(), ImageIndex.II_CURRENT, ref info, 0);

			RecognitionHelper.ThrowIfError(iApiRet);

			try
			{
				recognition.SetNativeCallback(true);

				iApiRet = NativeRecognizer.kRecLocateZones(base.GetSettingsHandle().GetHandle(), m_page.GetHandle());
			}
			finally
			{
				recognition.SetNativeCallback(false);
			}

			// The locate result is checked only after the finally block has switched the callback
			// off.
			RecognitionHelper.ThrowIfError(iApiRet);

			iApiRet = NativeRecognizer.kRecCopyOCRZones(m_page.GetHandle());

			RecognitionHelper.ThrowIfError(iApiRet);

			Refresh();
		}

		public void LoadFromFile(string path)
		{
			int iApiRet = NativeRecognizer.kRecLoadZones(m_page.GetHandle(), path);

			RecognitionHelper.ThrowIfError(iApiRet);

			LoadZones(ImGearRecFillingMethod.NO_OCR);
		}

		public void SaveToFile(string path)
		{
			// The managed list is written to the native zones first, so the file holds the current
			// list.
			SaveZones();

			int iApiRet = NativeRecognizer.kRecSaveZones(m_page.GetHandle(), path);

			RecognitionHelper.ThrowIfError(iApiRet);
		}
	}
}
