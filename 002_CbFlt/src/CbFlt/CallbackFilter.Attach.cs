namespace CbFlt
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The piece of CallbackFilter that creates the rule cache, attaches and detaches the filter and
	/// reads rules back.
	/// </summary>
	public partial class CallbackFilter
	{
		public unsafe CallbackFilter()
		{
			// Rules added before attaching are kept in this list until the filter takes them.
			this.mListHead = (_LIST_ENTRY*)Module1.@new((uint)sizeof(_LIST_ENTRY));
			this.mListHead->Flink = this.mListHead;
			this.mListHead->Blink = this.mListHead;
		}

		/// <summary>
		/// Hands the cached rules and the settings to the driver, which checks the registration key.
		/// A refusal comes back as its error code.
		/// </summary>
		public unsafe void AttachFilter()
		{
			this.CheckInactive();
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			uint filterId;
			uint error = Module1.CbFltAttachFilter(this.mListHead, this.mSerializeCallbacks ? 1 : 0, this.mThreadPoolSize, this.mProcessCachedRequests ? 1 : 0, licenseKeyPtr, &filterId);
			Marshal.FreeHGlobal(new IntPtr((void*)licenseKeyPtr));
			if (error != 0)
			{
				throw new ECBFltError(error);
			}
			this.mFilterId = filterId;
			this.mFilterActive = true;
			if (this.mOnFilterAttach != null)
			{
				this.mOnFilterAttach(this);
			}
		}

		public void DetachFilter()
		{
			this.CheckActive();
			Module1.CbFltDetachFilter(this.mFilterId);
			this.mFilterActive = false;
			this.mFilterId = 0;
			if (this.mOnFilterDetach != null)
			{
				this.mOnFilterDetach(this);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool GetActive()
		{
			return this.mFilterActive;
		}

		/// <summary>
		/// Reads rule Index of the kind from the attached filter, or from the cache while inactive.
		/// </summary>
		private unsafe bool GetFilterRuleExInt(int Index, int Kind, ref string Mask, ref string EaName, ref CbFltAccessFlags AccessFlags, ref CbFltCallbackFlags CallbackFlags)
		{
			char* maskPtr = null;
			char* eaNamePtr = null;
			uint access = 0;
			uint callback = 0;
			int num;
			if (this.mFilterActive)
			{
				num = Module1.CbFltGetRule(this.mFilterId, Index, Kind, &maskPtr, &eaNamePtr, &access, &callback);
			}
			else
			{
				num = Module1.CbFltGetRuleFromCache(this.mListHead, Index, Kind, &maskPtr, &eaNamePtr, &access, &callback);
			}
			if (num == 0)
			{
				return false;
			}
			Mask = Marshal.PtrToStringUni(new IntPtr((void*)maskPtr));
			EaName = Marshal.PtrToStringUni(new IntPtr((void*)eaNamePtr));
			AccessFlags = (CbFltAccessFlags)access;
			CallbackFlags = (CbFltCallbackFlags)callback;
			return true;
		}
	}
}
