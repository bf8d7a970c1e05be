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
        readonly ProductHandler products = new ProductHandler();

        [Fact]
        public void AddRenameResortAndDeleteCategories()
        {
            Assert.True(products.TryAddProducts(new List<string> { "b" }, 2, out _));
            Assert.True(products.TryAddProducts(new List<string> { "a" }, 1, out _));
            Assert.Equal(new[] { "a", "b" }, products.GetSortedProducts().Select(p => p.Name));
            var a = products.GetSortedProducts()[0];
            a.Name = "c";
            a.Sort = 3;
            Assert.True(products.TryUpdateProduct(a, out _));
            Assert.Equal(new[] { "b", "c" }, products.GetSortedProducts().Select(p => p.Name));
            Assert.True(products.DeleteProducts(new List<int> { a.Id }));
            Assert.Equal("b", products.GetSortedProducts().Single().Name);
        }

        [Fact]
        public void TryAddProductsRefusesADuplicateAndAThirdCategory()
        {
            Assert.True(products.TryAddProducts(new List<string> { "One" }, 1, out _));
            Assert.False(products.TryAddProducts(new List<string> { "One" }, 2, out var msg));
            Assert.Equal(string.Format(AppStrings.Sk, "One"), msg);
            Assert.True(products.TryAddProducts(new List<string> { "Two" }, 2, out _));
            Assert.False(products.TryAddProducts(new List<string> { "Three" }, 3, out msg));
            Assert.Equal(AppStrings.Ki, msg);
            Assert.Equal(2, products.GetSortedProducts().Count);
        }

        [Fact]
        public void TryUpdateProductRefusesADuplicate()
        {
            Assert.True(products.TryAddProducts(new List<string> { "a", "b" }, 1, out _));
            var b = products.GetSortedProducts()[1];
            b.Name = "A";
            Assert.False(products.TryUpdateProduct(b, out var msg));
            Assert.Equal(string.Format(AppStrings.Sk, "A"), msg);
        }

        [Fact]
        public void UpdateSettingsKeepsTheSettings()
        {
            var cache = new ConfigCache();
            var m = cache.Get();
            m.C = !m.C;
            m.E = !m.E;
            Assert.True(cache.UpdateSettings(m));
            var stored = new ConfigDataAccess().Get();
            Assert.Equal(new[] { m.C, m.D, m.E }, new[] { stored.C, stored.D, stored.E });
        }
    }
}
