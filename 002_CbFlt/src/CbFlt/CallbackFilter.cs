/*
 * Wraps a native file-system filter library as a designer component. Each call copies its string
 * arguments into unmanaged memory with Marshal, passes them to Module1 functions and frees them
 * once the call returns. The filter and pass-through rule methods take one of two paths chosen by
 * mFilterActive. While inactive, rules go into a native cached list headed by mListHead; once
 * active, they go to the running filter identified by mFilterId. Most handler properties and the
 * tuning settings can change only while inactive, and the flush and process options only while
 * active; CheckInactive and CheckActive enforce this by throwing ECBFltError. Disposal detaches an
 * active filter, clears the filter rules and frees the cached list.
 */
namespace CbFlt
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Threading;
	using System.Security.Principal;
	using System.Security.Permissions;
	using Microsoft.Win32;
	using Microsoft.Win32.SafeHandles;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.Versioning;

	[ToolboxBitmap(typeof(CbFlt.CallbackFilter))]
	[ToolboxItem(true)]
	public partial class CallbackFilter : Component
	{
		/// <summary>
		/// Guard used by ResetTimeout and by both accessors of the flush and process option
		/// properties. It throws ECBFltError when mFilterActive is false, so no native call is made
		/// with a filter id or control block that the code has not marked active.
		/// </summary>
		protected unsafe void CheckActive()
		{
			if (!this.mFilterActive)
			{
				throw new ECBFltError("Filter is not active");
			}
		}

		/// <summary>
		/// Opposite guard, used by the handler setters and by the SerializeCallbacks,
		/// ThreadPoolSize and ProcessCachedReadWriteCallbacks setters. These values can therefore
		/// change only before the filter is marked active, and they stay fixed while it runs.
		/// </summary>
		protected unsafe void CheckInactive()
		{
			if (this.mFilterActive)
			{
				throw new ECBFltError("Filter is active");
			}
		}

		/// <summary>
		/// Both branches release native state before calling base.Dispose. The finally blocks make
		/// sure the Component base disposal still runs when the cleanup throws. Only the managed
		/// branch also frees the cached rule list.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposeManagedResources)
		{
			if (disposeManagedResources)
			{
				try
				{
					this.Dispose_Managed();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.Dispose_Unmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// Runs the unmanaged cleanup first because DeleteAllFilterRules hands mListHead to the
		/// native cache functions. Deleting the list head before that would give those functions
		/// released memory to work on.
		/// </summary>
		private unsafe void Dispose_Managed()
		{
			this.Dispose_Unmanaged();
			Module1.delete((void*)this.mListHead);
		}

		/// <summary>
		/// Detaches the filter if Active reports it running. DeleteAllFilterRules then clears the
		/// filter-rule kind (1) from the live filter if mFilterActive is still set, and from the
		/// cache in every case.
		/// </summary>
		private void Dispose_Unmanaged()
		{
			if (this.Active)
			{
				this.DetachFilter();
			}
			this.DeleteAllFilterRules();
		}

		/// <summary>
		/// The key is static, so one value serves every instance. It is copied into a fresh ANSI
		/// buffer on each reparse-rule and file-handle call that passes a license pointer, so a new
		/// key takes effect on the next such call.
		/// </summary>
		public static void SetRegistrationKey(string key)
		{
			CallbackFilter.mLicenseKey = key;
		}

		/// <summary>
		/// Reparse rules go straight to the native library whatever the filter state, grouped by
		/// ProductName. Both masks are marshalled as UTF-16, and the product name and license key
		/// as ANSI. Any nonzero native result counts as success.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddReparseFileNameRule(string Mask, string ReparseMask, string ProductName)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			char* reparseMaskPtr = (char*)Marshal.StringToHGlobalUni(ReparseMask).ToPointer();
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			bool result = Module1.CbFltAddReparsePointRule(maskPtr, reparseMaskPtr, productNamePtr, licenseKeyPtr) != 0;
			// All four buffers are freed right after the native call, so each exists only for the
			// duration of that call.
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)reparseMaskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			Marshal.FreeHGlobal(new IntPtr((void*)licenseKeyPtr));
			return result;
		}

		/// <summary>
		/// Removes the reparse rule matching Mask under ProductName. It uses the same marshalling
		/// as AddReparseFileNameRule, minus the reparse mask; any nonzero native result is success.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteReparseFileNameRule(string Mask, string ProductName)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			bool result = Module1.CbFltDeleteReparsePoint(maskPtr, productNamePtr, licenseKeyPtr) != 0;
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			Marshal.FreeHGlobal(new IntPtr((void*)licenseKeyPtr));
			return result;
		}

		/// <summary>
		/// Clears every reparse rule stored under ProductName. The native return value is not
		/// passed back to the caller.
		/// </summary>
		public unsafe void DeleteAllReparseFileNameRules(string ProductName)
		{
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			Module1.CbFltDeleteAllReparsePoints(productNamePtr, licenseKeyPtr);
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			Marshal.FreeHGlobal(new IntPtr((void*)licenseKeyPtr));
		}

		/// <summary>
		/// Default rules are kept per product name, take no license key and do not depend on
		/// mFilterActive. Success here means the native call returned exactly 1, so a return of 2
		/// gives false, unlike the filter-rule methods where any nonzero value is success.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddFilterDefaultRule(string Mask, CbFltAccessFlags AccessFlag, string ProductName)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			bool result;
			// The flags enum goes through int to reach the uint parameter of the native call.
			int AccessFlag_ = (int)AccessFlag;
			result = (1 == Module1.CbFltAddDefaultRule(maskPtr, (uint) AccessFlag_, productNamePtr));
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			return (byte)(result ? 1 : 0) != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteFilterDefaultRule(string Mask, CbFltAccessFlags AccessFlag, string ProductName)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			bool result;
			int AccessFlag_ = (int)AccessFlag;
			result = (1 == Module1.CbFltDeleteDefaultRule(maskPtr, (uint) AccessFlag_, productNamePtr));
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			return (byte)(result ? 1 : 0) != 0;
		}

		/// <summary>
		/// Returns the native count of default rules stored for ProductName, cast from the native
		/// integer type to int.
		/// </summary>
		public unsafe int GetFilterDefaultCount(string ProductName)
		{
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			int result = (int)Module1.CbFltGetDefaultRulesCount(productNamePtr);
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			return result;
		}

		/// <summary>
		/// Disables the default rules stored for ProductName. It returns true only when the native
		/// call returns exactly 1.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DisableDefaultRules(string ProductName)
		{
			sbyte* productNamePtr = (sbyte*)Marshal.StringToHGlobalAnsi(ProductName).ToPointer();
			bool result = 1 == Module1.CbFltDisableDefaultRules(productNamePtr);
			Marshal.FreeHGlobal(new IntPtr((void*)productNamePtr));
			return (byte)(result ? 1 : 0) != 0;
		}

		/// <summary>
		/// Before attach, the rule goes into the native list at mListHead; after attach, it goes to
		/// the running filter by mFilterId. The 1 passed to the cache call marks a filter rule,
		/// matching the 1 used by removal and lookup, while the pass-through methods pass 2. The
		/// access flags fill the access slot and the callback slot is 0.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddFilterAccessRule(string Mask, CbFltAccessFlags AccessFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result;
			int AccessFlag_ = (int)AccessFlag;
			if (!this.mFilterActive)
			{
				result = (Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, null, (uint) AccessFlag_, 0U, 1) != 0);
			}
			else
			{
				result = (Module1.CbFltAcceptRule(this.mFilterId, maskPtr, (uint) AccessFlag_, 0U) != 0);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// Follows the same two paths as AddFilterAccessRule, adding an extended-attribute name.
		/// StringToHGlobalUni returns IntPtr.Zero for a null string, so a null EaName makes the
		/// active path fall back to CbFltAcceptRule, while the cache path stores the null pointer
		/// as given.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddFilterAccessRuleEx(string Mask, string EaName, CbFltAccessFlags AccessFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* eaNamePtr = (sbyte*)Marshal.StringToHGlobalUni(EaName).ToPointer();
			int AccessFlag_ = (int)AccessFlag;
			int num;
			if (!this.mFilterActive)
			{
				num = Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, eaNamePtr, (uint) AccessFlag_, 0U, 1);
			}
			else if (eaNamePtr != null)
			{
				num = Module1.CbFltAcceptRuleEx(this.mFilterId, 1, maskPtr, eaNamePtr, (uint) AccessFlag_, 0U);
			}
			else
			{
				num = Module1.CbFltAcceptRule(this.mFilterId, maskPtr, (uint) AccessFlag_, 0U);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			// FreeHGlobal does nothing for IntPtr.Zero, so a null EaName needs no separate branch
			// here.
			Marshal.FreeHGlobal(new IntPtr((void*)eaNamePtr));
			return (byte)((num == 0)? 0 : 1) != 0;
		}

		/// <summary>
		/// The callback flags fill the callback slot and the access slot is 0; the cache path
		/// stores CallbackFlag exactly as the caller gave it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddFilterCallbackRule(string Mask, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result;
			if (!this.mFilterActive)
			{
				result = (Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, null, 0U, (uint)CallbackFlag, 1) != 0);
			}
			else
			{
				// On the active path, PostReadCallback and PostWriteCallback are ORed in whenever
				// their handlers are set. For example, a rule asking only for a read callback is
				// sent with PostReadCallback as well when mOnPostReadFileC is non-null.
				if (mOnPostReadFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostReadCallback;
				}
				if (mOnPostWriteFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostWriteCallback;
				}
				result = (Module1.CbFltAcceptRule(this.mFilterId, maskPtr, 0U, (uint)CallbackFlag) != 0);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// Combines the flag widening of AddFilterCallbackRule with the null-EaName fallback of
		/// AddFilterAccessRuleEx; the cache path again stores the flags unchanged.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddFilterCallbackRuleEx(string Mask, string EaName, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* eaNamePtr = (sbyte*)Marshal.StringToHGlobalUni(EaName).ToPointer();
			int num;
			if (!this.mFilterActive)
			{
				num = Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, eaNamePtr, 0U, (uint)CallbackFlag, 1);
			}
			else
			{
				if (mOnPostReadFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostReadCallback;
				}
				if (mOnPostWriteFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostWriteCallback;
				}
				// A null EaName arrives here as a null pointer and selects the plain rule call
				// without an attribute name.
				if (eaNamePtr != null)
				{
					num = Module1.CbFltAcceptRuleEx(this.mFilterId, 1, maskPtr, eaNamePtr, 0u, (uint)CallbackFlag);
				}
				else
				{
					num = Module1.CbFltAcceptRule(this.mFilterId, maskPtr, 0u, (uint)CallbackFlag);
				}
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)eaNamePtr));
			return (byte)((num == 0) ? 0 : 1) != 0;
		}

		/// <summary>
		/// Removes a filter rule from the live filter when active, and from the cache in every
		/// case, so a rule added before attach is dropped from both places. When inactive the
		/// method returns true, because the cache call's return value is never read; when active it
		/// returns the live removal result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteFilterRule(string Mask, CbFltAccessFlags AccessFlag, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result = true;
			int AccessFlag_ = (int)AccessFlag;
			int CallbackFlag_ = (int)CallbackFlag;
			if (this.mFilterActive)
			{
				bool flag = Module1.CbFltRemoveRuleByMask(this.mFilterId, 1, maskPtr, (uint) AccessFlag_, (uint) CallbackFlag_) != 0;
				result = flag;
			}
			Module1.CbFltRemoveRuleByMaskFromCache(this.mListHead, maskPtr, (uint) AccessFlag_, (uint) CallbackFlag_, 1);
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// Defaults every out value so each is assigned on all paths, then lets GetFilterRuleExInt
		/// fill them for the filter-rule kind 1 at position Index.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetFilterRuleEx(int Index, [Out] out string Mask, [Out] out string EaName, [Out] out CbFltAccessFlags AccessFlags, [Out] out CbFltCallbackFlags CallbackFlags)
		{
			Mask = null;
			EaName = null;
			AccessFlags = default(CbFltAccessFlags);
			CallbackFlags = default(CbFltCallbackFlags);
			return this.GetFilterRuleExInt(Index, 1, ref Mask, ref EaName, ref AccessFlags, ref CallbackFlags);
		}

		/// <summary>
		/// Same split as DeleteFilterRule: the live filter is cleared only when active, the cache
		/// always, and the result reflects only the live call, so it is true when inactive.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteAllFilterRules()
		{
			bool result = true;
			if (this.mFilterActive)
			{
				int num = Module1.CbFltDeclineAllRules(this.mFilterId, 1);
				bool result2 = 0 != num;
				result = result2;
			}
			Module1.CbFltDeclineAllRulesFromCache(this.mListHead, 1);
			return result;
		}

		/// <summary>
		/// Pass-through rules reuse the filter-rule calls with kind 2. The active path calls
		/// CbFltAcceptRuleEx with a null attribute name, because CbFltAcceptRule takes no kind
		/// argument and would register the rule as an ordinary filter rule.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddPassThroughAccessRule(string Mask, CbFltAccessFlags AccessFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result;
			int AccessFlag_ = (int)AccessFlag;
			if (!this.mFilterActive)
			{
				result = (Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, null, (uint) AccessFlag_, 0U, 2) != 0);
			}
			else
			{
				result = (Module1.CbFltAcceptRuleEx(this.mFilterId, 2, maskPtr, null, (uint) AccessFlag_, 0U) != 0);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// Unlike the filter-rule Ex methods, a null EaName is not redirected to another call; the
		/// null pointer reaches CbFltAcceptRuleEx or the cache call as it is.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddPassThroughAccessRuleEx(string Mask, string EaName, CbFltAccessFlags AccessFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* eaNamePtr = (sbyte*)Marshal.StringToHGlobalUni(EaName).ToPointer();
			int num = 0;
			if (!this.mFilterActive)
			{
				num = Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, eaNamePtr, (uint)AccessFlag, 0u, 2);
			}
			else
			{
				num = Module1.CbFltAcceptRuleEx(this.mFilterId, 2, maskPtr, eaNamePtr, (uint)AccessFlag, 0u);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)eaNamePtr));
			return (byte)((num == 0) ? 0 : 1) != 0;
		}

		/// <summary>
		/// On the active path only, ORs in the same post-read and post-write flags as
		/// AddFilterCallbackRule, then registers the rule as kind 2 through the Ex call.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddPassThroughCallbackRule(string Mask, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result;
			if (!this.mFilterActive)
			{
				result = (Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, null, 0U, (uint)CallbackFlag, 2) != 0);
			}
			else
			{
				if (mOnPostReadFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostReadCallback;
				}
				if (mOnPostWriteFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostWriteCallback;
				}
				result = (Module1.CbFltAcceptRuleEx(this.mFilterId, 2, maskPtr, null, 0U, (uint)CallbackFlag) != 0);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// The active path widens the callback flags and passes EaName, possibly a null pointer,
		/// straight to CbFltAcceptRuleEx with kind 2.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddPassThroughCallbackRuleEx(string Mask, string EaName, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			sbyte* eaNamePtr = (sbyte*)Marshal.StringToHGlobalUni(EaName).ToPointer();
			int num = 0;
			if (!this.mFilterActive)
			{
				num = Module1.CbFltAcceptRuleToCache(this.mListHead, maskPtr, eaNamePtr, 0u, (uint)CallbackFlag, 2);
			}
			else
			{
				if (mOnPostReadFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostReadCallback;
				}
				if (mOnPostWriteFileC != null)
				{
					CallbackFlag |= CbFltCallbackFlags.PostWriteCallback;
				}
				num = Module1.CbFltAcceptRuleEx(this.mFilterId, 2, maskPtr, eaNamePtr, 0u, (uint)CallbackFlag);
			}
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			Marshal.FreeHGlobal(new IntPtr((void*)eaNamePtr));
			return (byte)((num == 0) ? 0 : 1) != 0;
		}

		/// <summary>
		/// Kind-2 counterpart of DeleteFilterRule, with the same result rule: true when inactive,
		/// otherwise the live removal result; the cache entry is removed either way.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeletePassThroughRule(string Mask, CbFltAccessFlags AccessFlag, CbFltCallbackFlags CallbackFlag)
		{
			char* maskPtr = (char*)Marshal.StringToHGlobalUni(Mask).ToPointer();
			bool result = true;
			int AccessFlag_ = (int)AccessFlag;
			int CallbackFlag_ = (int)CallbackFlag;
			if (this.mFilterActive)
			{
				bool flag = Module1.CbFltRemoveRuleByMask(this.mFilterId, 2, maskPtr, (uint) AccessFlag_, (uint) CallbackFlag_) != 0;
				result = flag;
			}
			Module1.CbFltRemoveRuleByMaskFromCache(this.mListHead, maskPtr, (uint) AccessFlag_, (uint) CallbackFlag_, 2);
			Marshal.FreeHGlobal(new IntPtr((void*)maskPtr));
			return result;
		}

		/// <summary>
		/// A local eaName lets the shared helper be called with its full signature; the name it
		/// fills in is discarded.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetPassThroughRule(int Index, [Out] out string Mask, [Out] out CbFltAccessFlags AccessFlag, [Out] out CbFltCallbackFlags CallbackFlag)
		{
			string eaName = null;
			Mask = null;
			AccessFlag = default(CbFltAccessFlags);
			CallbackFlag = default(CbFltCallbackFlags);
			return this.GetFilterRuleExInt(Index, 2, ref Mask, ref eaName, ref AccessFlag, ref CallbackFlag);
		}

		/// <summary>
		/// Same as GetFilterRuleEx but for kind 2, also handing back the attribute name stored with
		/// the rule.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetPassThroughRuleEx(int Index, [Out] out string Mask, [Out] out string EaName, [Out] out CbFltAccessFlags AccessFlags, [Out] out CbFltCallbackFlags CallbackFlags)
		{
			Mask = null;
			EaName = null;
			AccessFlags = default(CbFltAccessFlags);
			CallbackFlags = default(CbFltCallbackFlags);
			return this.GetFilterRuleExInt(Index, 2, ref Mask, ref EaName, ref AccessFlags, ref CallbackFlags);
		}

		/// <summary>
		/// Kind-2 counterpart of DeleteAllFilterRules, clearing the live filter only when active
		/// and the cache always.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteAllPassThroughRules()
		{
			bool result = true;
			if (this.mFilterActive)
			{
				int num = Module1.CbFltDeclineAllRules(this.mFilterId, 2);
				bool result2 = 0 != num;
				result = result2;
			}
			Module1.CbFltDeclineAllRulesFromCache(this.mListHead, 2);
			return result;
		}

		/// <summary>
		/// Reads the token through the control block stored by the VCB setter. There is no
		/// CheckActive call here, so the result depends on whatever mVCB currently holds.
		/// </summary>
		public unsafe IntPtr GetOriginatorToken()
		{
			return (IntPtr)Module1.CbFltGetOriginatorToken((CBFLT_VCB*)this.mVCB.ToPointer());
		}

		/// <summary>
		/// Throws ECBFltError unless the filter is active, then passes Timeout to the native call
		/// along with the control block in mVCB. Any nonzero native return becomes true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool ResetTimeout(uint Timeout)
		{
			this.CheckActive();
			int num = (0 != Module1.CbFltResetTimeout((CBFLT_VCB*)this.mVCB.ToPointer(), Timeout)) ? 1 : 0;
			bool result = num != 0;
			return result;
		}

		/// <summary>
		/// Opens a file through the native library, passing 0 as the second argument and the static
		/// license key. The handle is wrapped with ownsHandle set to true, so disposing the
		/// SafeFileHandle closes it, unless CloseFile has already taken it over.
		/// </summary>
		public unsafe SafeFileHandle CreateNonCbFile(string FileName, uint DesiredAccess, uint CreationDisposition, uint FlagsAndAttributes)
		{
			IntPtr ptr = Marshal.StringToHGlobalUni(FileName);
			char* fileNamePtr = (char*)ptr.ToPointer();
			SafeFileHandle hFile;
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			IntPtr ptr2 = (IntPtr)Module1.CbFltCreateFileHandle(fileNamePtr, 0, DesiredAccess, CreationDisposition, FlagsAndAttributes, licenseKeyPtr);
			SafeFileHandle safeFileHandle = new SafeFileHandle(ptr2, true);
			hFile = safeFileHandle;
			IntPtr value = new IntPtr((void*)fileNamePtr);
			Marshal.FreeHGlobal(value);
			IntPtr value2 = new IntPtr((void*)licenseKeyPtr);
			Marshal.FreeHGlobal(value2);
			SafeFileHandle result = hFile;
			return result;
		}

		/// <summary>
		/// Same pattern as CreateNonCbFile with only a name and the license key. The caller owns
		/// the returned handle and may dispose it or pass it to CloseFile.
		/// </summary>
		public unsafe SafeFileHandle OpenFile(string FileName)
		{
			IntPtr ptr = Marshal.StringToHGlobalUni(FileName);
			char* fileNamePtr = (char*)ptr.ToPointer();
			SafeFileHandle hFile;
			sbyte* licenseKeyPtr = (sbyte*)Marshal.StringToHGlobalAnsi(CallbackFilter.mLicenseKey).ToPointer();
			IntPtr ptr2 = (IntPtr)Module1.CbFltOpenFileHandle(fileNamePtr, licenseKeyPtr);
			SafeFileHandle safeFileHandle = new SafeFileHandle(ptr2, true);
			hFile = safeFileHandle;
			IntPtr value = new IntPtr((void*)fileNamePtr);
			Marshal.FreeHGlobal(value);
			IntPtr value2 = new IntPtr((void*)licenseKeyPtr);
			Marshal.FreeHGlobal(value2);
			SafeFileHandle result = hFile;
			return result;
		}

		/// <summary>
		/// Unlike the other two handle methods, this one passes no license key. The name buffer is
		/// freed after the call, and the returned handle belongs to the caller.
		/// </summary>
		public unsafe SafeFileHandle CreateFile(string FileName)
		{
			IntPtr ptr = Marshal.StringToHGlobalUni(FileName);
			char* fileNamePtr = (char*)ptr.ToPointer();
			IntPtr ptr2 = (IntPtr)Module1.CbFltCreateFile(fileNamePtr);
			SafeFileHandle safeFileHandle = new SafeFileHandle(ptr2, true);
			SafeFileHandle hFile = safeFileHandle;
			IntPtr value = new IntPtr((void*)fileNamePtr);
			Marshal.FreeHGlobal(value);
			SafeFileHandle result = hFile;
			return result;
		}

		/// <summary>
		/// True only when the native call returns exactly 1; the name buffer is freed before
		/// returning.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteFile(string FileName)
		{
			IntPtr ptr = Marshal.StringToHGlobalUni(FileName);
			char* fileNamePtr = (char*)ptr.ToPointer();
			bool result = Module1.CbFltDeleteFile(fileNamePtr) == 1;
			IntPtr value = new IntPtr((void*)fileNamePtr);
			Marshal.FreeHGlobal(value);
			return (byte)(result ? 1 : 0) != 0;
		}

		public unsafe void CloseFile(SafeFileHandle FileHandle)
		{
			IntPtr handle;
			// The raw handle is passed to the native close. The SafeFileHandle wrapper is then
			// marked invalid, so its dispose or finalizer does not close the handle again.
			handle = FileHandle.DangerousGetHandle();
			Module1.CbFltCloseFileHandle(handle.ToPointer());
			FileHandle.SetHandleAsInvalid();
		}

		/// <summary>
		/// A static native setting: it takes no filter id and makes no state check. Because
		/// NumberOfPages is a byte, one call can add at most 255 pages; any nonzero return is
		/// success.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddPagesToWriteBuffer(byte NumberOfPages)
		{
			int num = (0 != Module1.CbFltExtendWriteBufferLength(NumberOfPages)) ? 1 : 0;
			return (byte)num != 0;
		}

		/// <summary>
		/// An option of the running filter, read and written through mFilterId. Both accessors
		/// throw ECBFltError while inactive, so it can only be set after attach.
		/// </summary>
		public bool FlushFilesOnClose
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				this.CheckActive();
				int num = (0 != Module1.CbFltIsFlushFilesOnClose(this.mFilterId)) ? 1 : 0;
				return (byte)num != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckActive();
				Module1.CbFltFlushFilesOnClose(this.mFilterId, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Maps to the native force-section-close-on-open option, active only. The getter is true
		/// only for a native return of exactly 1, whereas FlushFilesOnClose accepts any nonzero
		/// value.
		/// </summary>
		public bool FlushFilesOnOpen
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				this.CheckActive();
				bool result = 1 == Module1.CbFltIsForceSectionCloseOnFileOpen(this.mFilterId);
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckActive();
				Module1.CbFltForceSectionCloseOnFileOpen(this.mFilterId, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Maps to the native own-process-filtered option; both accessors are active only, and the
		/// getter needs an exact 1.
		/// </summary>
		public bool OwnProcessFiltered
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				this.CheckActive();
				bool result = 1 == Module1.CbFltIsOwnProcessFiltered(this.mFilterId);
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckActive();
				Module1.CbFltSetOwnProcessFiltered(this.mFilterId, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Maps to the native read/write-in-pre-create option; both accessors are active only, and
		/// the getter treats any nonzero value as true.
		/// </summary>
		public bool ReadWriteFileInPreCreatePath
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				this.CheckActive();
				int num = (0 != Module1.CbFltIsReadWriteFileInPreCreateCallback(this.mFilterId)) ? 1 : 0;
				return (byte)num != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckActive();
				Module1.CbFltReadWriteFileInPreCreateCallback(this.mFilterId, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Dispose_Unmanaged reads this to decide whether DetachFilter must run before the rules
		/// are cleared.
		/// </summary>
		public bool Active
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.GetActive();
			}
		}

		/// <summary>
		/// Reports mFilterActive directly, the same flag that picks the cache or the live path in
		/// the filter and pass-through rule methods.
		/// </summary>
		public bool FilterPresent
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.GetFilterPresent();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool GetFilterPresent()
		{
			return this.mFilterActive;
		}

		/// <summary>
		/// Can be read at any time but changed only while inactive.
		/// </summary>
		public bool SerializeCallbacks
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.mSerializeCallbacks;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckInactive();
				this.mSerializeCallbacks = value;
			}
		}

		/// <summary>
		/// Write-only. GetOriginatorToken and ResetTimeout cast the stored pointer to the native
		/// control block, so it must point at one before either is called.
		/// </summary>
		public IntPtr VCB
		{
			set
			{
				this.mVCB = value;
			}
		}

		public object Tag
		{
			get
			{
				return this.mTag;
			}
			set
			{
				this.mTag = value;
			}
		}

		/// <summary>
		/// Can be read at any time but changed only while inactive.
		/// </summary>
		public uint ThreadPoolSize
		{
			get
			{
				return this.mThreadPoolSize;
			}
			set
			{
				this.CheckInactive();
				this.mThreadPoolSize = value;
			}
		}

		/// <summary>
		/// Can be read at any time but changed only while inactive.
		/// </summary>
		public bool ProcessCachedReadWriteCallbacks
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.mProcessCachedRequests;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.CheckInactive();
				this.mProcessCachedRequests = value;
			}
		}

		/// <summary>
		/// Most handler properties below follow this pattern: readable at any time, replaced only
		/// while inactive, so the handlers in place at attach stay fixed while the filter runs.
		/// </summary>
		public CbFltFilterAttachEvent OnFilterAttach
		{
			get
			{
				return this.mOnFilterAttach;
			}
			set
			{
				this.CheckInactive();
				this.mOnFilterAttach = value;
			}
		}

		public CbFltFilterDetachEvent OnFilterDetach
		{
			get
			{
				return this.mOnFilterDetach;
			}
			set
			{
				this.CheckInactive();
				this.mOnFilterDetach = value;
			}
		}

		public CbFltFilterAttachToFsVolumeEvent OnFilterAttachToFsVolume
		{
			get
			{
				return this.mOnFilterAttachToFsVolume;
			}
			set
			{
				this.CheckInactive();
				this.mOnFilterAttachToFsVolume = value;
			}
		}

		public CbFltFilterDetachFromFsVolumeEvent OnFilterDetachFromFsVolume
		{
			get
			{
				return this.mOnFilterDetachFromFsVolume;
			}
			set
			{
				this.CheckInactive();
				this.mOnFilterDetachFromFsVolume = value;
			}
		}

		public CbFltCreateFileEventC OnCreateFileC
		{
			get
			{
				return this.mOnCreateFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnCreateFileC = value;
			}
		}

		public CbFltPostCreateFileEventC OnPostCreateFileC
		{
			get
			{
				return this.mOnPostCreateFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostCreateFileC = value;
			}
		}

		public CbFltCreateFileEventN OnCreateFileN
		{
			get
			{
				return this.mOnCreateFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnCreateFileN = value;
			}
		}

		public CbFltSetAllocationSizeEventC OnSetAllocationSizeC
		{
			get
			{
				return this.mOnSetAllocationSizeC;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetAllocationSizeC = value;
			}
		}

		public CbFltSetAllocationSizeEventN OnSetAllocationSizeN
		{
			get
			{
				return this.mOnSetAllocationSizeN;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetAllocationSizeN = value;
			}
		}

		public CbFltSetEndOfFileEventC OnSetEndOfFileC
		{
			get
			{
				return this.mOnSetEndOfFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetEndOfFileC = value;
			}
		}

		public CbFltSetEndOfFileEventN OnSetEndOfFileN
		{
			get
			{
				return this.mOnSetEndOfFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetEndOfFileN = value;
			}
		}

		public CbFltSetFileAttributesEventC OnSetFileAttributesC
		{
			get
			{
				return this.mOnSetFileAttributesC;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetFileAttributesC = value;
			}
		}

		public CbFltSetFileAttributesEventN OnSetFileAttributesN
		{
			get
			{
				return this.mOnSetFileAttributesN;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetFileAttributesN = value;
			}
		}

		public CbFltPostGetFileSizesEventC OnPostGetFileSizesC
		{
			get
			{
				return this.mOnPostGetFileSizesC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostGetFileSizesC = value;
			}
		}

		public CbFltGetFileSizesEventN OnGetFileSizesN
		{
			get
			{
				return this.mOnGetFileSizesN;
			}
			set
			{
				this.CheckInactive();
				this.mOnGetFileSizesN = value;
			}
		}

		public CbFltCanFileBeDeletedEventC OnCanFileBeDeletedC
		{
			get
			{
				return this.mOnCanFileBeDeletedC;
			}
			set
			{
				this.mOnCanFileBeDeletedC = value;
			}
		}

		public CbFltPostCanFileBeDeletedEventC OnPostCanFileBeDeletedC
		{
			get
			{
				return this.mOnPostCanFileBeDeletedC;
			}
			set
			{
				this.mOnPostCanFileBeDeletedC = value;
			}
		}

		public CbFltCanFileBeDeletedEventN OnCanFileBeDeletedN
		{
			get
			{
				return this.mOnCanFileBeDeletedN;
			}
			set
			{
				this.CheckInactive();
				this.mOnCanFileBeDeletedN = value;
			}
		}

		public CbFltRenameOrMoveFileEventC OnRenameOrMoveFileC
		{
			get
			{
				return this.mOnRenameOrMoveFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnRenameOrMoveFileC = value;
			}
		}

		public CbFltPostRenameOrMoveFileEventC OnPostRenameOrMoveFileC
		{
			get
			{
				return this.mOnPostRenameOrMoveFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostRenameOrMoveFileC = value;
			}
		}

		public CbFltRenameOrMoveFileEventN OnRenameOrMoveFileN
		{
			get
			{
				return this.mOnRenameOrMoveFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnRenameOrMoveFileN = value;
			}
		}

		public CbFltReadFileEventC OnReadFileC
		{
			get
			{
				return this.mOnReadFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnReadFileC = value;
			}
		}

		/// <summary>
		/// While non-null, this makes the active-path callback-rule methods add PostReadCallback to
		/// each rule they send.
		/// </summary>
		public CbFltPostReadFileEventC OnPostReadFileC
		{
			get
			{
				return this.mOnPostReadFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostReadFileC = value;
			}
		}

		public CbFltReadFileEventN OnReadFileN
		{
			get
			{
				return this.mOnReadFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnReadFileN = value;
			}
		}

		public CbFltWriteFileEventC OnWriteFileC
		{
			get
			{
				return this.mOnWriteFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnWriteFileC = value;
			}
		}

		/// <summary>
		/// While non-null, this makes the active-path callback-rule methods add PostWriteCallback
		/// to each rule they send.
		/// </summary>
		public CbFltPostWriteFileEventC OnPostWriteFileC
		{
			get
			{
				return this.mOnPostWriteFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostWriteFileC = value;
			}
		}

		public CbFltWriteFileEventN OnWriteFileN
		{
			get
			{
				return this.mOnWriteFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnWriteFileN = value;
			}
		}

		public CbFltEnumerateDirectoryEventC OnEnumerateDirectoryC
		{
			get
			{
				return this.mOnEnumerateDirectoryC;
			}
			set
			{
				this.CheckInactive();
				this.mOnEnumerateDirectoryC = value;
			}
		}

		public CbFltEnumerateDirectoryEventN OnEnumerateDirectoryN
		{
			get
			{
				return this.mOnEnumerateDirectoryN;
			}
			set
			{
				this.CheckInactive();
				this.mOnEnumerateDirectoryN = value;
			}
		}

		public CbFltOpenFileEventC OnOpenFileC
		{
			get
			{
				return this.mOnOpenFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnOpenFileC = value;
			}
		}

		public CbFltOpenFileEventN OnOpenFileN
		{
			get
			{
				return this.mOnOpenFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnOpenFileN = value;
			}
		}

		public CbFltPostOpenFileEventC OnPostOpenFileC
		{
			get
			{
				return this.mOnPostOpenFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnPostOpenFileC = value;
			}
		}

		public CbFltCloseFileEventC OnCloseFileC
		{
			get
			{
				return this.mOnCloseFileC;
			}
			set
			{
				this.CheckInactive();
				this.mOnCloseFileC = value;
			}
		}

		public CbFltCloseFileEventN OnCloseFileN
		{
			get
			{
				return this.mOnCloseFileN;
			}
			set
			{
				this.CheckInactive();
				this.mOnCloseFileN = value;
			}
		}

		public CbFltSetFileSecurityEventC OnSetFileSecurityC
		{
			get
			{
				return this.mOnSetFileSecurityC;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetFileSecurityC = value;
			}
		}

		public CbFltSetFileSecurityEventN OnSetFileSecurityN
		{
			get
			{
				return this.mOnSetFileSecurityN;
			}
			set
			{
				this.CheckInactive();
				this.mOnSetFileSecurityN = value;
			}
		}

		public CbFltCloseEnumerationEvent OnCloseEnumeration
		{
			get
			{
				return this.mOnCloseEnumeration;
			}
			set
			{
				this.CheckInactive();
				this.mOnCloseEnumeration = value;
			}
		}

		public CbFltReparseFileNameEvent OnReparseFileName
		{
			get
			{
				return this.mOnReparseFileName;
			}
			set
			{
				this.CheckInactive();
				this.mOnReparseFileName = value;
			}
		}

		/// <summary>
		/// Identifier passed to the native rule, removal and option calls on the active path.
		/// </summary>
		private uint mFilterId;
		private bool mUseSystemCache;
		private bool mSerializeCallbacks;
		private bool mProcessCachedRequests;
		/// <summary>
		/// Native control block pointer, cast and passed by GetOriginatorToken and ResetTimeout.
		/// </summary>
		private IntPtr mVCB;
		private uint mThreadPoolSize;
		/// <summary>
		/// Head of the native list holding rules added while inactive. The delete methods remove
		/// entries from it, and Dispose_Managed frees it after the rules are cleared.
		/// </summary>
		private unsafe _LIST_ENTRY* mListHead;
		private object mTag;
		/// <summary>
		/// Chooses between the cache and the live filter in the filter and pass-through rule
		/// methods, and is what CheckActive, CheckInactive and FilterPresent read.
		/// </summary>
		private bool mFilterActive;
		private CbFltCreateFileEventC mOnCreateFileC;
		private CbFltPostCreateFileEventC mOnPostCreateFileC;
		private CbFltSetAllocationSizeEventC mOnSetAllocationSizeC;
		private CbFltSetEndOfFileEventC mOnSetEndOfFileC;
		private CbFltSetFileAttributesEventC mOnSetFileAttributesC;
		private CbFltCanFileBeDeletedEventC mOnCanFileBeDeletedC;
		private CbFltPostCanFileBeDeletedEventC mOnPostCanFileBeDeletedC;
		private CbFltRenameOrMoveFileEventC mOnRenameOrMoveFileC;
		private CbFltPostRenameOrMoveFileEventC mOnPostRenameOrMoveFileC;
		private CbFltReadFileEventC mOnReadFileC;
		private CbFltPostReadFileEventC mOnPostReadFileC;
		private CbFltWriteFileEventC mOnWriteFileC;
		private CbFltPostWriteFileEventC mOnPostWriteFileC;
		private CbFltEnumerateDirectoryEventC mOnEnumerateDirectoryC;
		private CbFltOpenFileEventC mOnOpenFileC;
		private CbFltPostOpenFileEventC mOnPostOpenFileC;
		private CbFltCloseFileEventC mOnCloseFileC;
		private CbFltSetFileSecurityEventC mOnSetFileSecurityC;
		private CbFltPostGetFileSizesEventC mOnPostGetFileSizesC;
		private CbFltCreateFileEventN mOnCreateFileN;
		private CbFltSetAllocationSizeEventN mOnSetAllocationSizeN;
		private CbFltSetEndOfFileEventN mOnSetEndOfFileN;
		private CbFltSetFileAttributesEventN mOnSetFileAttributesN;
		private CbFltCanFileBeDeletedEventN mOnCanFileBeDeletedN;
		private CbFltRenameOrMoveFileEventN mOnRenameOrMoveFileN;
		private CbFltReadFileEventN mOnReadFileN;
		private CbFltWriteFileEventN mOnWriteFileN;
		private CbFltEnumerateDirectoryEventN mOnEnumerateDirectoryN;
		private CbFltOpenFileEventN mOnOpenFileN;
		private CbFltCloseFileEventN mOnCloseFileN;
		private CbFltSetFileSecurityEventN mOnSetFileSecurityN;
		private CbFltGetFileSizesEventN mOnGetFileSizesN;
		private CbFltCloseEnumerationEvent mOnCloseEnumeration;
		private CbFltFilterAttachEvent mOnFilterAttach;
		private CbFltFilterDetachEvent mOnFilterDetach;
		private CbFltFilterAttachToFsVolumeEvent mOnFilterAttachToFsVolume;
		private CbFltFilterDetachFromFsVolumeEvent mOnFilterDetachFromFsVolume;
		private CbFltReparseFileNameEvent mOnReparseFileName;
		/// <summary>
		/// Static, so one key serves all instances; each call that needs it copies it into an ANSI
		/// buffer and frees that buffer afterwards.
		/// </summary>
		private static string mLicenseKey = string.Empty;
	}
}
