/*
 * Checks the small helpers by their expected results: the Has extension, StringHelper.Truncate,
 * ClaimsHelper.ToString, the JsonHelper type extensions and RequiredStringEqualityComparer. Each
 * fact stands alone and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using ValviRex.Core.Core;
using ValviRex.Core.Json;
using ValviRex.Core.Security;
using ValviRex.Core.Text;
using Xunit;

namespace ValviRex.Core.Tests
{
    public class HelperTests
    {
        [Fact]
        public void Has_FindsAcceptedValues_AndRefusesNulls()
        {
            Assert.True(2.Has(1, 2, 3));
            Assert.False("x".Has("a", "b"));
            // A null receiver and a null list of accepted values are both expected to throw
            // ArgumentNullException, not to return false.
            Assert.Throws<ArgumentNullException>(() => ((string)null).Has("a"));
            Assert.Throws<ArgumentNullException>(() => "a".Has((string[])null));
        }

        [Fact]
        public void Truncate_CutsOnlyLongValues()
        {
            Assert.Null(StringHelper.Truncate(null, 3));
            Assert.Equal("abc", StringHelper.Truncate("abc", 3));
            // The expected text keeps the first 3 characters, then dots, then 8 in parentheses,
            // which is the length of "abcdefgh".
            Assert.Equal("abc......(8)", StringHelper.Truncate("abcdefgh", 3));
        }

        [Fact]
        public void ClaimsHelper_DescribesEachKindOfPrincipal()
        {
            // The cases go from a null principal, to a principal without an identity, to an
            // identity without a name ("anonymous"), to a named identity.
            Assert.Equal("ClaimsPrincipal = null", ClaimsHelper.ToString(null));
            Assert.Equal("ClaimsIdentity = null", ClaimsHelper.ToString(new ClaimsPrincipal()));
            Assert.Equal("GroupName = anonymous", ClaimsHelper.ToString(new ClaimsPrincipal(new ClaimsIdentity())));
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "alice") }, "test");
            Assert.Equal("GroupName = alice", ClaimsHelper.ToString(new ClaimsPrincipal(identity)));
        }

        [Fact]
        public void JsonHelper_InspectsTypes()
        {
            Assert.True(typeof(MemoryStream).IsClass());
            // Stream is abstract and List<> is an open generic, so IsClass is expected to be false
            // for both, even though each is a class type.
            Assert.False(typeof(Stream).IsClass());
            Assert.False(typeof(List<>).IsClass());

            Assert.True(typeof(string).IsNullable());
            // CreateInstance is expected to give null for reference and Nullable<T> types, and the
            // default value 0 for int.
            Assert.Null(typeof(string).CreateInstance());
            Assert.True(typeof(int?).IsNullable());
            Assert.Null(typeof(int?).CreateInstance());
            Assert.False(typeof(int).IsNullable());
            Assert.Equal(0, typeof(int).CreateInstance());
        }

        [Fact]
        public void RequiredStringComparer_IgnoresCase()
        {
            var comparer = RequiredStringEqualityComparer.Default;
            Assert.True(comparer.Equals(new RequiredString("Abc"), new RequiredString("aBC")));
            Assert.Equal(comparer.GetHashCode(new RequiredString("Abc")), comparer.GetHashCode(new RequiredString("aBC")));
            Assert.False(comparer.Equals(new RequiredString("abc"), new RequiredString("abd")));
            // An ordinal comparison that kept case would put "B" (66) before "a" (97), so this
            // result shows that ordering ignores case too.
            Assert.True(comparer.Compare(new RequiredString("a"), new RequiredString("B")) < 0);
            // RequiredTrimmedString trims its value, so "  Abc " is kept as "Abc" and then
            // compares equal to "abc" regardless of case.
            Assert.True(comparer.GetTrimmedComparer().Equals(new RequiredTrimmedString("  Abc "), new RequiredTrimmedString("abc")));
        }
    }
}
