/*
 * Checks that NaturalSortStringComparer orders runs of digits by their numeric value and all other
 * text by the StringComparison it was given.
 */
using System;
using System.Linq;
using WelbeBex.Xplat.Extensions;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public class NaturalSortTests
    {
        [Fact]
        public void NumbersCompareByValueAndTextByTheGivenComparison()
        {
            var names = new[] { "walk 10", "Walk 2", "Walk 02b", "walk", "Art lane", "Walk 1" };
            var sorted = names.OrderBy(n => n, new NaturalSortStringComparer(StringComparison.CurrentCultureIgnoreCase)).ToArray();
            // "walk 10" comes after "Walk 2" because 10 > 2, even though "1" sorts before "2" as
            // text; "Walk 02b" follows "Walk 2", since both have the value 2; letter case is
            // ignored throughout.
            Assert.Equal(new[] { "Art lane", "walk", "Walk 1", "Walk 2", "Walk 02b", "walk 10" }, sorted);
        }
    }
}
