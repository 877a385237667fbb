/*
 * Exercises the CallbackFilter wrapper while no driver is attached: rule lists, default rules,
 * settings and the refused attach. Each test makes its own filter in a using block, adds rules or
 * settings, and reads them back by index or by count. AssertRule is the shared read-back for
 * filter rules. The indexes checked show that rules are kept in the order they were added and that
 * deleting one moves the later rules down by one.
 */
namespace CbFlt.Tests {
    using System;
    using Xunit;

    // The driver stand-in refuses every registration key, so the filter is never attached: these
    // tests run the wrapper behind its licence check, on the rule cache it keeps while inactive.
    public class CallbackFilterTests {
        /// <summary>
        /// All four outputs are compared at once as object arrays, so a failure message shows the
        /// whole rule. Callers pass 0 for whichever flag kind a rule does not use.
        /// </summary>
        static void AssertRule(CallbackFilter filter, int index, string mask, string eaName, CbFltAccessFlags access, CbFltCallbackFlags callback) {
            string m, ea;
            CbFltAccessFlags a;
            CbFltCallbackFlags c;
            Assert.True(filter.GetFilterRuleEx(index, out m, out ea, out a, out c));
            Assert.Equal(new object[] { mask, eaName, access, callback }, new object[] { m, ea, a, c });
        }

        [Fact]
        public void FilterRulesAreCachedListedAndDeletedWhileInactive() {
            using (var filter = new CallbackFilter()) {
                Assert.True(filter.AddFilterAccessRule(@"C:\Data\*.doc", CbFltAccessFlags.ReadOnly | CbFltAccessFlags.DeleteProtect));
                Assert.True(filter.AddFilterAccessRuleEx(@"C:\Data\*.xls", "Hsm.Stub", CbFltAccessFlags.WriteOnly));
                Assert.True(filter.AddFilterCallbackRuleEx(@"C:\Data\*", "Hsm.Stub", CbFltCallbackFlags.OpenCallback | CbFltCallbackFlags.ReadCallback));
                Assert.True(filter.AddFilterCallbackRule(@"C:\Logs\*", CbFltCallbackFlags.CloseNotify));

                // The plain Add variants store a null EA name, while the Ex variants keep the one
                // passed in.
                AssertRule(filter, 0, @"C:\Data\*.doc", null, CbFltAccessFlags.ReadOnly | CbFltAccessFlags.DeleteProtect, 0);
                AssertRule(filter, 1, @"C:\Data\*.xls", "Hsm.Stub", CbFltAccessFlags.WriteOnly, 0);
                AssertRule(filter, 2, @"C:\Data\*", "Hsm.Stub", 0, CbFltCallbackFlags.OpenCallback | CbFltCallbackFlags.ReadCallback);
                AssertRule(filter, 3, @"C:\Logs\*", null, 0, CbFltCallbackFlags.CloseNotify);
                string mask, ea;
                CbFltAccessFlags access;
                CbFltCallbackFlags callback;
                // An index past the last rule returns false and sets mask to null.
                Assert.False(filter.GetFilterRuleEx(4, out mask, out ea, out access, out callback));
                Assert.Null(mask);

                // Deleting clears only the flags given; a rule left with no flag goes.
                Assert.True(filter.DeleteFilterRule(@"c:\data\*.DOC", CbFltAccessFlags.ReadOnly, 0));
                AssertRule(filter, 0, @"C:\Data\*.doc", null, CbFltAccessFlags.DeleteProtect, 0);
                // ClearCallbackFlags removes all callback flags from a rule that had no access
                // flags, so the rule is dropped and the C:\Logs rule moves from index 3 to 2.
                Assert.True(filter.DeleteFilterRule(@"C:\Data\*", 0, CbFltCallbackFlags.ClearCallbackFlags));
                AssertRule(filter, 2, @"C:\Logs\*", null, 0, CbFltCallbackFlags.CloseNotify);

                // Once the cache is emptied, index 0 is no longer found.
                Assert.True(filter.DeleteAllFilterRules());
                Assert.False(filter.GetFilterRuleEx(0, out mask, out ea, out access, out callback));
            }
        }

        [Fact]
        public void PassThroughRulesAreKeptApartFromFilterRules() {
            using (var filter = new CallbackFilter()) {
                // A filter rule is added first to show that pass-through rules are numbered from 0
                // in a list of their own.
                filter.AddFilterAccessRule(@"C:\Data\*", CbFltAccessFlags.ReadOnly);
                Assert.True(filter.AddPassThroughAccessRuleEx(@"C:\Data\Backup\*", "Hsm.Copy", CbFltAccessFlags.WriteOnly));
                Assert.True(filter.AddPassThroughCallbackRule(@"C:\Data\Tmp\*", CbFltCallbackFlags.WriteCallback));

                string mask, ea;
                CbFltAccessFlags access;
                CbFltCallbackFlags callback;
                Assert.True(filter.GetPassThroughRuleEx(0, out mask, out ea, out access, out callback));
                Assert.Equal(new object[] { @"C:\Data\Backup\*", "Hsm.Copy", CbFltAccessFlags.WriteOnly }, new object[] { mask, ea, access });
                // The non-Ex getter returns no EA name. Index 1 is the callback rule, which was
                // added second.
                Assert.True(filter.GetPassThroughRule(1, out mask, out access, out callback));
                Assert.Equal(new object[] { @"C:\Data\Tmp\*", CbFltCallbackFlags.WriteCallback }, new object[] { mask, callback });
                Assert.False(filter.GetPassThroughRule(2, out mask, out access, out callback));
                AssertRule(filter, 0, @"C:\Data\*", null, CbFltAccessFlags.ReadOnly, 0);
                // The filter list still holds only its one rule.
                Assert.False(filter.GetFilterRuleEx(1, out mask, out ea, out access, out callback));

                // ClearAccessFlags removes the only flags this rule had, so the rule goes and the
                // Tmp rule moves to index 0.
                Assert.True(filter.DeletePassThroughRule(@"C:\Data\Backup\*", CbFltAccessFlags.ClearAccessFlags, 0));
                Assert.True(filter.GetPassThroughRule(0, out mask, out access, out callback));
                Assert.Equal(@"C:\Data\Tmp\*", mask);
                Assert.True(filter.DeleteAllPassThroughRules());
                Assert.False(filter.GetPassThroughRule(0, out mask, out access, out callback));
                // Clearing the pass-through rules leaves the filter rule untouched.
                AssertRule(filter, 0, @"C:\Data\*", null, CbFltAccessFlags.ReadOnly, 0);
            }
        }

        [Fact]
        public void DefaultRulesAreCountedPerProduct() {
            using (var filter = new CallbackFilter()) {
                // Default rules are counted per product name: A ends up with two and B with one,
                // even though B repeats A's first mask and flags.
                Assert.True(filter.AddFilterDefaultRule(@"C:\Data\*", CbFltAccessFlags.ReadOnly, "HsmTests.A"));
                Assert.True(filter.AddFilterDefaultRule(@"C:\Logs\*", CbFltAccessFlags.DeleteProtect, "HsmTests.A"));
                Assert.True(filter.AddFilterDefaultRule(@"C:\Data\*", CbFltAccessFlags.ReadOnly, "HsmTests.B"));
                Assert.Equal(2, filter.GetFilterDefaultCount("HsmTests.A"));
                Assert.Equal(1, filter.GetFilterDefaultCount("HsmTests.B"));

                // A delete has to name flags the rule holds. Asking for ReadOnly on the
                // DeleteProtect rule returns false and changes nothing.
                Assert.False(filter.DeleteFilterDefaultRule(@"C:\Logs\*", CbFltAccessFlags.ReadOnly, "HsmTests.A"));
                Assert.True(filter.DeleteFilterDefaultRule(@"C:\Logs\*", CbFltAccessFlags.DeleteProtect, "HsmTests.A"));
                Assert.Equal(1, filter.GetFilterDefaultCount("HsmTests.A"));
                // DisableDefaultRules drops every rule A still has and leaves B's count at 1.
                Assert.True(filter.DisableDefaultRules("HsmTests.A"));
                Assert.Equal(0, filter.GetFilterDefaultCount("HsmTests.A"));
                Assert.Equal(1, filter.GetFilterDefaultCount("HsmTests.B"));
            }
        }

        [Fact]
        public void SettingsAreHeldBeforeAttachAndFilterSettingsNeedAnActiveFilter() {
            using (var filter = new CallbackFilter()) {
                CbFltCreateFileEventC onCreate = delegate { };
                // These settings are held while the filter is inactive and read back as they were
                // set. ThreadPoolSize reads back as an unsigned value, hence the 8u in the
                // comparison.
                filter.SerializeCallbacks = true;
                filter.ThreadPoolSize = 8;
                filter.ProcessCachedReadWriteCallbacks = true;
                filter.OnCreateFileC = onCreate;
                Assert.Equal(new object[] { true, 8u, true, onCreate }, new object[] { filter.SerializeCallbacks, filter.ThreadPoolSize, filter.ProcessCachedReadWriteCallbacks, filter.OnCreateFileC });

                // The properties and calls that follow need an attached filter, so each one throws
                // ECBFltError while Active is false.
                Assert.False(filter.Active);
                Assert.Equal("Filter is not active", Assert.Throws<ECBFltError>(() => filter.FlushFilesOnClose = true).Message);
                Assert.Throws<ECBFltError>(() => filter.OwnProcessFiltered);
                Assert.Throws<ECBFltError>(() => filter.ResetTimeout(1000));
                Assert.Throws<ECBFltError>(() => filter.DetachFilter());
            }
        }

        [Fact]
        public void AttachIsRefusedWithTheLicenceError() {
            using (var filter = new CallbackFilter()) {
                bool attached = false;
                // attached records whether OnFilterAttach ever fires.
                filter.OnFilterAttach = sender => attached = true;
                filter.AddFilterAccessRule(@"C:\Data\*", CbFltAccessFlags.ReadOnly);

                // The error code and message depend on the key state: with no key set one pair
                // comes back, and with an invalid key a different pair.
                ECBFltError error = Assert.Throws<ECBFltError>(() => filter.AttachFilter());
                Assert.Equal(7002, error.ErrorCode);
                Assert.Equal("License key missing some information", error.Message);
                try {
                    CallbackFilter.SetRegistrationKey("not-a-key");
                    error = Assert.Throws<ECBFltError>(() => filter.AttachFilter());
                    Assert.Equal(7055, error.ErrorCode);
                    Assert.Equal("Not valid license key", error.Message);
                    // Under the invalid key this call returns false instead of throwing.
                    Assert.False(filter.AddReparseFileNameRule(@"C:\Data\*", @"D:\Stubs\*", "HsmTests"));
                } finally {
                    // Restoring the empty key in finally gives later tests the same no-key state
                    // even if an assertion here fails.
                    CallbackFilter.SetRegistrationKey(string.Empty);
                }
                // The handler never ran and the filter is still inactive.
                Assert.False(attached);
                Assert.False(filter.Active);
                // The refused attach leaves the cached rules in place for a later attempt.
                AssertRule(filter, 0, @"C:\Data\*", null, CbFltAccessFlags.ReadOnly, 0);
            }
        }
    }
}
