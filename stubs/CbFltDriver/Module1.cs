// STAND-IN: not the file-system filter driver. The kernel-mode driver and the native half of its
// wrapper (Module1 and its structs) are not rebuilt; this plain stand-in holds only the entry points
// that 002_CbFlt calls. It keeps the wrapper's rule cache and the default rules in memory. It never
// accepts a registration key: attaching a filter and the keyed calls are refused with the driver's
// licence error, so no filter id is ever handed out and every call on a filter id finds none.
namespace CbFlt
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Microsoft.Win32.SafeHandles;

	/// <summary>Doubly linked list head and link, as the wrapper's rule cache uses it.</summary>
	public unsafe struct _LIST_ENTRY
	{
		public _LIST_ENTRY* Flink;
		public _LIST_ENTRY* Blink;
	}

	/// <summary>Per-request block; only the driver's callbacks hand one out, never this stand-in.</summary>
	public struct CBFLT_VCB
	{
	}

	public static unsafe class Module1
	{
		/// <summary>Licence codes of the driver (the texts are in ECBFltError).</summary>
		private const uint ErrorLicenseMissingInformation = 7002;
		private const uint ErrorLicenseInvalidKey = 7055;

		/// <summary>One cached rule; the link comes first, so a list entry pointer is a rule pointer.</summary>
		private struct CacheRule
		{
			public _LIST_ENTRY Link;
			public char* Mask;
			public char* EaName;
			public uint Access;
			public uint Callback;
			public int Kind;
		}

		private static readonly Dictionary<string, List<KeyValuePair<string, uint>>> defaultRules =
			new Dictionary<string, List<KeyValuePair<string, uint>>>(StringComparer.OrdinalIgnoreCase);
		private static byte writeBufferPages;

		public static void* @new(uint size)
		{
			return Marshal.AllocHGlobal((int)size).ToPointer();
		}

		public static void delete(void* p)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}

		private static uint CheckKey(sbyte* key)
		{
			// No key is accepted here: an empty key misses information, any other is not valid.
			return (key == null || *key == 0) ? ErrorLicenseMissingInformation : ErrorLicenseInvalidKey;
		}

		// Attach and detach. The licence check refuses every key, so no filter is attached.
		public static uint CbFltAttachFilter(_LIST_ENTRY* cache, int serializeCallbacks, uint threadPoolSize, int processCachedRequests, sbyte* key, uint* filterId)
		{
			*filterId = 0;
			return CheckKey(key);
		}

		public static int CbFltDetachFilter(uint filterId) { return 0; }

		// Rules on an attached filter: there is none, so these fail.
		public static int CbFltAcceptRule(uint filterId, char* mask, uint access, uint callback) { return 0; }
		public static int CbFltAcceptRuleEx(uint filterId, int kind, char* mask, sbyte* eaName, uint access, uint callback) { return 0; }
		public static int CbFltRemoveRuleByMask(uint filterId, int kind, char* mask, uint access, uint callback) { return 0; }
		public static int CbFltDeclineAllRules(uint filterId, int kind) { return 0; }
		public static int CbFltGetRule(uint filterId, int index, int kind, char** mask, char** eaName, uint* access, uint* callback) { return 0; }

		// Filter settings: they live in an attached filter, of which there is none.
		public static int CbFltIsFlushFilesOnClose(uint filterId) { return 0; }
		public static int CbFltFlushFilesOnClose(uint filterId, int value) { return 0; }
		public static int CbFltIsForceSectionCloseOnFileOpen(uint filterId) { return 0; }
		public static int CbFltForceSectionCloseOnFileOpen(uint filterId, int value) { return 0; }
		public static int CbFltIsOwnProcessFiltered(uint filterId) { return 0; }
		public static int CbFltSetOwnProcessFiltered(uint filterId, int value) { return 0; }
		public static int CbFltIsReadWriteFileInPreCreateCallback(uint filterId) { return 0; }
		public static int CbFltReadWriteFileInPreCreateCallback(uint filterId, int value) { return 0; }

		// Per-request calls: a request block comes only from a filter's callback.
		public static void* CbFltGetOriginatorToken(CBFLT_VCB* vcb) { return null; }
		public static int CbFltResetTimeout(CBFLT_VCB* vcb, uint timeout) { return 0; }

		public static int CbFltExtendWriteBufferLength(byte pages)
		{
			writeBufferPages = pages;
			return 1;
		}

		// The rule cache of a wrapper that is not attached.
		public static int CbFltAcceptRuleToCache(_LIST_ENTRY* head, char* mask, sbyte* eaName, uint access, uint callback, int kind)
		{
			CacheRule* rule = (CacheRule*)@new((uint)sizeof(CacheRule));
			rule->Mask = Copy(mask);
			rule->EaName = Copy((char*)eaName);
			rule->Access = access;
			rule->Callback = callback;
			rule->Kind = kind;
			rule->Link.Flink = head;
			rule->Link.Blink = head->Blink;
			head->Blink->Flink = &rule->Link;
			head->Blink = &rule->Link;
			return 1;
		}

		/// <summary>Clears the given flags from the rules of that mask; a rule left with none goes.</summary>
		public static int CbFltRemoveRuleByMaskFromCache(_LIST_ENTRY* head, char* mask, uint access, uint callback, int kind)
		{
			string name = new string(mask);
			int found = 0;
			for (_LIST_ENTRY* entry = head->Flink; entry != head; )
			{
				CacheRule* rule = (CacheRule*)entry;
				entry = entry->Flink;
				if (rule->Kind == kind && string.Equals(new string(rule->Mask), name, StringComparison.OrdinalIgnoreCase))
				{
					found = 1;
					rule->Access &= ~access;
					rule->Callback &= ~callback;
					if (rule->Access == 0 && rule->Callback == 0)
					{
						Unlink(rule);
					}
				}
			}
			return found;
		}

		public static int CbFltDeclineAllRulesFromCache(_LIST_ENTRY* head, int kind)
		{
			for (_LIST_ENTRY* entry = head->Flink; entry != head; )
			{
				CacheRule* rule = (CacheRule*)entry;
				entry = entry->Flink;
				if (rule->Kind == kind)
				{
					Unlink(rule);
				}
			}
			return 1;
		}

		/// <summary>Hands out the index-th cached rule of the kind; the strings stay the cache's.</summary>
		public static int CbFltGetRuleFromCache(_LIST_ENTRY* head, int index, int kind, char** mask, char** eaName, uint* access, uint* callback)
		{
			for (_LIST_ENTRY* entry = head->Flink; entry != head; entry = entry->Flink)
			{
				CacheRule* rule = (CacheRule*)entry;
				if (rule->Kind == kind && index-- == 0)
				{
					*mask = rule->Mask;
					*eaName = rule->EaName;
					*access = rule->Access;
					*callback = rule->Callback;
					return 1;
				}
			}
			return 0;
		}

		private static char* Copy(char* text)
		{
			return text == null ? null : (char*)Marshal.StringToHGlobalUni(new string(text)).ToPointer();
		}

		private static void Unlink(CacheRule* rule)
		{
			rule->Link.Blink->Flink = rule->Link.Flink;
			rule->Link.Flink->Blink = rule->Link.Blink;
			delete(rule->Mask);
			delete(rule->EaName);
			delete(rule);
		}

		// Default rules, kept per product name for the life of the process.
		public static int CbFltAddDefaultRule(char* mask, uint access, sbyte* productName)
		{
			string product = new string(productName);
			List<KeyValuePair<string, uint>> rules;
			if (!defaultRules.TryGetValue(product, out rules))
			{
				defaultRules[product] = rules = new List<KeyValuePair<string, uint>>();
			}
			rules.Add(new KeyValuePair<string, uint>(new string(mask), access));
			return 1;
		}

		public static int CbFltDeleteDefaultRule(char* mask, uint access, sbyte* productName)
		{
			List<KeyValuePair<string, uint>> rules;
			if (!defaultRules.TryGetValue(new string(productName), out rules))
			{
				return 0;
			}
			string name = new string(mask);
			int removed = rules.RemoveAll(rule => rule.Value == access && string.Equals(rule.Key, name, StringComparison.OrdinalIgnoreCase));
			return removed == 0 ? 0 : 1;
		}

		public static uint CbFltGetDefaultRulesCount(sbyte* productName)
		{
			List<KeyValuePair<string, uint>> rules;
			return defaultRules.TryGetValue(new string(productName), out rules) ? (uint)rules.Count : 0U;
		}

		public static int CbFltDisableDefaultRules(sbyte* productName)
		{
			return defaultRules.Remove(new string(productName)) ? 1 : 0;
		}

		// Reparse rules and the files opened past the filter are keyed: the licence check refuses them.
		public static int CbFltAddReparsePointRule(char* mask, char* reparseMask, sbyte* productName, sbyte* key) { return 0; }
		public static int CbFltDeleteReparsePoint(char* mask, sbyte* productName, sbyte* key) { return 0; }
		public static int CbFltDeleteAllReparsePoints(sbyte* productName, sbyte* key) { return 0; }
		public static void* CbFltCreateFileHandle(char* fileName, int unused, uint desiredAccess, uint creationDisposition, uint flagsAndAttributes, sbyte* key) { return (void*)-1; }
		public static void* CbFltOpenFileHandle(char* fileName, sbyte* key) { return (void*)-1; }

		// Unkeyed file calls: with no filter in the way, the system's own file calls do the work.
		public static void* CbFltCreateFile(char* fileName)
		{
			try
			{
				FileStream stream = new FileStream(new string(fileName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				IntPtr handle = stream.SafeFileHandle.DangerousGetHandle();
				stream.SafeFileHandle.SetHandleAsInvalid();
				GC.SuppressFinalize(stream);
				return handle.ToPointer();
			}
			catch (IOException) { return (void*)-1; }
			catch (UnauthorizedAccessException) { return (void*)-1; }
		}

		public static int CbFltDeleteFile(char* fileName)
		{
			string name = new string(fileName);
			if (!File.Exists(name))
			{
				return 0;
			}
			try
			{
				File.Delete(name);
				return 1;
			}
			catch (IOException) { return 0; }
			catch (UnauthorizedAccessException) { return 0; }
		}

		public static int CbFltCloseFileHandle(void* handle)
		{
			new SafeFileHandle((IntPtr)handle, true).Dispose();
			return 1;
		}
	}
}
