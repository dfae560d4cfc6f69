/*
 * Carries data from a media conversion to event handlers: one class for progress updates and one
 * for errors. Each instance is filled once by its constructor and then read through getters; only
 * the error text can change afterwards.
 */
using System;

namespace Ralbevel.Util
{
	public class MediaConverterProgressEventArgs : EventArgs
	{
		int mlJobsProgress;
		int mlJobProgress;
		int mlSegmentProgress;
		int mlJobNumber;
		int mlJobsCount;
		long mllDestFileSize;
		long mllFullDestSize;
		string mbstrcDestFileName;
		string mbstrSourceFileName;
		int mbIsMediaFile;
		int mbIsDVD;
		int mlPassIndex;
		int mlTotalPassNumber;

		/// <summary>
		/// Copies every argument unchanged, with no null or range checks, so an out-of-range
		/// progress value or a null file name reaches handlers exactly as given.
		/// </summary>
		public MediaConverterProgressEventArgs(int lJobsProgress, int lJobProgress, int lSegmentProgress, 
			int lJobNumber, int lJobsCount, 
			long llDestFileSize,
			long llFullDestSize,
			string bstrcDestFileName, 
			string bstrSourceFileName,
			int bIsMediaFile,
			int bIsDVD,
			int lPassIndex,
			int lTotalPassNumber
			)
        {
				mlJobsProgress = lJobsProgress;
				mlJobProgress = lJobProgress;
				mlSegmentProgress = lSegmentProgress;
				mlJobNumber = lJobNumber;
				mlJobsCount = lJobsCount;
				mllDestFileSize = llDestFileSize;
				mllFullDestSize = llFullDestSize;
				mbstrcDestFileName = bstrcDestFileName;
				mbstrSourceFileName = bstrSourceFileName;
				mbIsMediaFile = bIsMediaFile;
				mbIsDVD = bIsDVD;
				mlPassIndex = lPassIndex;
				mlTotalPassNumber = lTotalPassNumber;
			}

		/// <summary>
		/// Returns the combined progress across all jobs, not the current job's progress;
		/// JobProgress gives that.
		/// </summary>
		public int Progress
		{
			get
			{
				return mlJobsProgress;
			}
		}

		public int JobsCount
		{
			get
			{
				return mlJobsCount;
			}
		}

		public int JobNumber
		{
			get
			{
				return mlJobNumber;
			}
		}

		public int JobProgress
		{
			get
			{
				return mlJobProgress;
			}
		}

		public string OutputFile
		{
			get
			{
				return mbstrcDestFileName;
			}
		}

		public string SourceFile
		{
			get
			{
				return mbstrSourceFileName;
			}
		}
	}

	public class MediaConverterErrorEventArgs : EventArgs
	{
		int error_code;
		string error_text;

		public MediaConverterErrorEventArgs(int errorcode, string errortext)
		{
			error_code = errorcode;
			error_text = errortext;
		}

		public int ErrorCode
		{
			get 
			{
				return error_code;
			}
		}

		/// <summary>
		/// Unlike ErrorCode, this has a setter, so any holder of the instance can overwrite the
		/// message.
		/// </summary>
		public string ErrorText
		{
			get
			{
				return error_text;
			}
			set
			{
				error_text =value;
			}
		}
	}
}
