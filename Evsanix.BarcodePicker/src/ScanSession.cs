using System.Collections.Generic;
using System.Linq;
using Evsanix.BarcodePicker.Utils;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker
{
	/// <summary>
	/// A scan session that the BarcodePicker knows about.
	/// It is created at the beginning of a scan session and passed along the lifecycle until the end of the scan,
	/// when it will be forgotten by the BarcodePicker and released by the dispatcher.
	/// </summary>
	public class ScanSession
	{
		/// <summary>
		/// A wrapper matches only when both the scanner and the underlying session are the same
		/// references.
		/// </summary>
		internal bool isSessionFor(BarcodeScannerSession session, ScanHelper scanner)
		{
			return m_scanner == scanner && m_session == session;
		}

		/// <summary>
		/// Internal constructor for this class. Creation of sessions should only be done by the dispatcher within
		/// the BarcodePicker constructor.
		/// </summary>
		/// <param name="session">The underlying session for this session.</param>
		/// <param name="scanner">The scanner this session belongs to.</param>
		internal ScanSession(BarcodeScannerSession session, ScanHelper scanner)
		{
			m_session = session;
			m_scanner = scanner;
			// UniqueIds of codes from the frames since the last retrieval that have not been
			// rejected.
			mNonRejectedCodes = new System.Collections.Generic.HashSet<long>();
		}

		// the underlying session for this ScanSession
		private BarcodeScannerSession m_session;
		private ScanHelper m_scanner;
		private System.Collections.Generic.HashSet<long> mNonRejectedCodes;

		/// <summary>
		/// The codes that have been recognized by the scanning engine since last scan frame.
		/// </summary>
		public IEnumerable<Barcode> NewlyRecognizedCodes
		{
			get { return m_session.GetNewlyRecognizedCodes(); }
		}

		/// <summary>
		/// The codes that have been localized by the scanning engine since last scan frame.
		/// </summary>
		public IEnumerable<Barcode> NewlyLocalizedCodes
		{
			get { return m_session.GetNewlyLocalizedCodes(); }
		}

		/// <summary>
		/// All the codes that where recognized in this session.
		/// </summary>
		public IEnumerable<Barcode> AllRecognizedCodes
		{
			get { return m_session.GetAllRecognizedCodes(); }
		}

		/// <summary>
		/// Stop processing new images.
		/// </summary>
		public void PauseScanning()
		{
			m_scanner.isRecognitionPaused = true;
		}

		/// <summary>
		/// Clear all the codes recognized by this session.
		/// </summary>
		public void Clear()
		{
			m_session.Clear();
		}

		/// <summary>
		/// Reject barcode.
		/// </summary>
		/// <param name="code">The barcode to reject.</param>
		public void RejectCode(Barcode code)
		{
			// Removing an id that is absent is a no-op, so rejecting twice, or rejecting an
			// unknown code, is harmless.
			this.mNonRejectedCodes.Remove(code.UniqueId);
		}

		internal IEnumerable<Barcode> GetNonRejectedCodesAndClearRejectionStatus()
		{
			// Only codes that are in the current newly recognized set and still unrejected are
			// returned. ToArray snapshots them before the set is cleared below.
			var returnable = NewlyRecognizedCodes.Where(x => this.mNonRejectedCodes.Contains(x.UniqueId)).ToArray();
			this.mNonRejectedCodes.Clear();
			return returnable;
        }

		// called after each processed frame to save a 'non-rejected' status to the codes.
		internal void RememberRecognizedCodes()
		{
			// Must run before the app is allowed to reject codes. Otherwise RejectCode has nothing
			// to remove and the later filter drops every code.
			foreach(var code in this.NewlyRecognizedCodes)
			{
				this.mNonRejectedCodes.Add(code.UniqueId);
            }
		}
	}
}
