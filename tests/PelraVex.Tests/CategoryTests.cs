using System.Collections.Generic;
using System.Linq;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Handle;
using Xunit;

namespace PelraVex.Tests
{
    public class CategoryTests : TestBase
    {
        readonly CategoryHandler categoryHandler = new CategoryHandler();

        [Fact]
        public void AddRenameResortAndDeleteCategories()
        {
            // Added with sort 2 and then sort 1, the categories come back ordered by sort, not by
            // when they were added.
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "b" }, 2, out _));
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "a" }, 1, out _));
            Assert.Equal(new[] { "a", "b" }, categoryHandler.GetSortedCategories().Select(p => p.Name));
            var a = categoryHandler.GetSortedCategories()[0];
            a.Name = "c";
            a.Sort = 3;
            // Renaming "a" to "c" with sort 3 moves it after "b".
            Assert.True(categoryHandler.TryUpdateCategory(a, out _));
            Assert.Equal(new[] { "b", "c" }, categoryHandler.GetSortedCategories().Select(p => p.Name));
            Assert.True(categoryHandler.DeleteCategories(new List<int> { a.Id }));
            Assert.Equal("b", categoryHandler.GetSortedCategories().Single().Name);
        }

        [Fact]
        public void TryAddCategoriesRefusesADuplicateAndAThirdCategory()
        {
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "One" }, 1, out _));
            // A name already present is refused with AppStrings.Sk naming it.
            Assert.False(categoryHandler.TryAddCategories(new List<string> { "One" }, 2, out var msg));
            Assert.Equal(string.Format(AppStrings.Sk, "One"), msg);
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "Two" }, 2, out _));
            // A third category is refused with AppStrings.Ki; the count shows that two is the most
            // kept.
            Assert.False(categoryHandler.TryAddCategories(new List<string> { "Three" }, 3, out msg));
            Assert.Equal(AppStrings.Ki, msg);
            Assert.Equal(2, categoryHandler.GetSortedCategories().Count);
        }

        [Fact]
        public void TryUpdateCategoryRefusesADuplicate()
        {
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "a", "b" }, 1, out _));
            var b = categoryHandler.GetSortedCategories()[1];
            b.Name = "A";
            // "A" clashes with the existing "a", so the duplicate check ignores case.
            Assert.False(categoryHandler.TryUpdateCategory(b, out var msg));
            Assert.Equal(string.Format(AppStrings.Sk, "A"), msg);
        }

        [Fact]
        public void UpdateSettingsKeepsTheSettings()
        {
            var cache = new ConfigCache();
            var m = cache.Get();
            // C and E are flipped so the stored values must differ from the defaults. D is left as
            // it was and must come back unchanged.
            m.C = !m.C;
            m.E = !m.E;
            Assert.True(cache.UpdateSettings(m));
            var stored = new ConfigDataAccess().Get();
            Assert.Equal(new[] { m.C, m.D, m.E }, new[] { stored.C, stored.D, stored.E });
        }
    }
}
