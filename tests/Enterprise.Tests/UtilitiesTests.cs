/*
 * Tests the shared helpers: cache entries, button-command gating, column sorting, input
 * validation, list transforms and payment price points. Several of these hold process-wide state:
 * the CacheManager singleton, ListHelper's static column and direction, and Application.Current.
 * The assembly attribute below therefore runs the test classes one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utilities;
using Utilities.UIHelpers;
using Utilities.Validation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    public class UtilitiesTests
    {
        enum OtherKeys { Menu }

        [Fact]
        public void CacheEntriesOverwriteAndMissOrWrongTypeGiveDefault()
        {
            var cache = CacheManager.Instance;
            cache.AddEntry(CacheManager.Keys.Menu, "first");
            cache.AddEntry(CacheManager.Keys.Menu, "second");
            Assert.Equal("second", cache.GetEntry<string>(CacheManager.Keys.Menu));
            // Reading a string entry as int gives the default 0 rather than throwing.
            Assert.Equal(0, cache.GetEntry<int>(CacheManager.Keys.Menu));
            // A member of another enum with the same number is another key.
            Assert.Null(cache.GetEntry<string>(OtherKeys.Menu));
            cache.RemoveEntry(CacheManager.Keys.Menu);
            Assert.Null(cache.GetEntry<string>(CacheManager.Keys.Menu));
        }

        [Fact]
        public void PersistentEntriesKeepTheirTypeInTheApplicationProperties()
        {
            using var session = new AppSession();
            var cache = CacheManager.Instance;
            // Written through Invoke because it goes to Application.Current.Properties; Settle
            // waits for that to finish.
            session.Screen.Invoke(() => cache.AddPersistentEntry(CacheManager.Keys.OrdMaxAmt, 25M));
            session.Screen.Settle();
            Assert.Equal(25M, cache.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt));
            Assert.Equal(0, cache.GetPersistentEntry<int>(CacheManager.Keys.OrdMaxAmt));
            // Stored under the key's name as a boxed decimal, which is why GetPersistentEntry<int>
            // gives 0.
            Assert.Equal(25M, Xamarin.Forms.Application.Current.Properties["OrdMaxAmt"]);
            session.Screen.Invoke(() => cache.RemovePersistentEntry(CacheManager.Keys.OrdMaxAmt));
            Assert.Equal(0M, cache.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt));
        }

        [Fact]
        public async Task ButtonHelperCommandsGateEachOtherWhileOneRuns()
        {
            var running = new TaskCompletionSource<bool>();
            Xamarin.Forms.Command first = null, second = null;
            // The helper calls this callback whenever it enables or disables commands, and it
            // refreshes both; the changes count below records those calls.
            var helper = new ButtonHelper(() => { first.ChangeCanExecute(); second.ChangeCanExecute(); });
            first = helper.CreateAsyncCommand(() => running.Task);
            second = helper.CreateCommand(() => { }, () => true);
            int changes = 0;
            second.CanExecuteChanged += (s, e) => changes++;

            first.Execute(null);
            Assert.False(second.CanExecute(null));
            Assert.False(first.CanExecute(null));
            running.SetResult(true);
            await Task.Delay(50);
            Assert.True(second.CanExecute(null));
            // Two changes: one when the async command started and one when its task finished.
            Assert.Equal(2, changes);

            // An action that throws gives its error back, leaves the commands enabled and reopens
            // its own command after the pause.
            var failing = helper.CreateCommand(() => throw new InvalidOperationException());
            Assert.Throws<InvalidOperationException>(() => failing.Execute(null));
            Assert.True(second.CanExecute(null));
            await Task.Delay(1000);
            Assert.Throws<InvalidOperationException>(() => failing.Execute(null));
        }

        [Fact]
        public void SortByColumnFlipsOnTheSameLabelAndRestartsOnAnother()
        {
            var list = new List<int> { 2, 3, 1 };
            // ListHelper keeps the last column and direction in static fields, so they are cleared
            // first to give a known start.
            ListHelper.currentColumn = null;
            ListHelper.descending = false;
            Assert.Equal(new[] { 1, 2, 3 }, ListHelper.SortByColumn(list, x => x, "A", true));
            Assert.Equal(new[] { 3, 2, 1 }, ListHelper.SortByColumn(list, x => x, "A", true));
            Assert.Equal(new[] { 1, 2, 3 }, ListHelper.SortByColumn(list, x => x, "A", true));
            // A new label drops the flip state; with the last argument false, this call returns
            // descending order.
            Assert.Equal(new[] { 3, 2, 1 }, ListHelper.SortByColumn(list, x => x, "B", false));
            // A null list gives null back.
            Assert.Null(ListHelper.SortByColumn<int, int>(null, x => x, "B", true));
        }

        [Fact]
        public void ValidationsRejectEmptyAndMalformedInput()
        {
            var email = new EmailValidation();
            Assert.True(email.IsValid("owner@example.com"));
            Assert.False(email.IsValid("owner@"));
            Assert.False(email.IsValid(""));
            var required = new BaseValidation<string>();
            Assert.True(required.IsValid("secret"));
            Assert.False(required.IsValid(""));
            Assert.False(required.IsValid("   "));
            // The default int, 0, counts as empty.
            Assert.False(new BaseValidation<int>().IsValid(0));
            var alphaNum = new AlphaNumValidation();
            Assert.True(alphaNum.IsValid("Store 12-B"));
            Assert.False(alphaNum.IsValid("a;b"));
            // Spaces and hyphens pass, while a semicolon or null fails.
            Assert.False(alphaNum.IsValid(null));
        }

        class LengthTransformer : ModelTransformer<string, int>
        {
            public override int Transform(string model) => model.Length;
        }

        [Fact]
        public void TransformListKeepsOrderAndCount()
        {
            Assert.Equal(new List<int> { 3, 1, 2 }, new LengthTransformer().TransformList(new[] { "abc", "a", "ab" }));
            // Empty input gives an empty list, not null.
            Assert.Empty(new LengthTransformer().TransformList(new string[0]));
        }

        [Fact]
        public void CollectPricePointsRoundUpToFourDistinctAmounts()
        {
            // 23.40 rounds up to 24, 25, 30 and 40; for 20 several of those steps coincide at 20,
            // so the distinct list is shorter.
            Assert.Equal(new List<int> { 24, 25, 30, 40 }, PaymentHelper.CalculateCollectPricePoints(23.40M));
            Assert.Equal(new List<int> { 20, 50, 100 }, PaymentHelper.CalculateCollectPricePoints(20M));
            // Above 90 the 5 step is dropped.
            Assert.Equal(new List<int> { 91, 100 }, PaymentHelper.CalculateCollectPricePoints(90.5M));
        }
    }
}
