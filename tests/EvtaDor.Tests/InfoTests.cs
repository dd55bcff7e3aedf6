using System.Collections.Generic;
using EvtaDor.Infos;
using Xunit;

namespace EvtaDor.Tests
{
    public class InfoTests
    {
        // Walks items as the About box does: first call with first = true, then on until NoMore
        static List<string> Walk(IInfoItems items)
        {
            var seen = new List<string>();
            string key = null, value = null;
            for (var state = items.NextInfoItem(ref key, ref value, true); state != EnumItemState.NoMore; state = items.NextInfoItem(ref key, ref value))
                seen.Add(state == EnumItemState.Valid ? key + "=" + value : state.ToString());
            return seen;
        }

        [Fact]
        public void AppItemsWalkBaseValuesInOrder()
        {
            // InfoAppStatic.Info is an InfoApp; a private one keeps the static one to the activation tests
            var source = new InfoApp();
            source.Base.ProjName = "Evta";
            source.Base.AppNameFull = "Evta Dor";
            source.Base.AppNameShort = "ED";
            source.Base.AppIdent = "ED1";
            source.Base.ProgVer = "1.2";
            source.Base.System = "Linux";
            var app = new InfoApp();
            app.From(source);

            // An unset value (Language) is InValid, and the walk ends with NoMore
            Assert.Equal(new[] { "Projekt=Evta", "Plný název=Evta Dor", "Stručný název=ED", "Ident aplikace=ED1", "Verze=1.2", "OS System=Linux", "InValid" }, Walk(app.Items));

            app.Base.Language = "cs";
            Assert.Equal("Jazyk=cs", Walk(app.Items)[6]);
        }

        [Fact]
        public void AuthorItemsComeBackWithBlankKeys()
        {
            InfoAuthorsStatic.Infos.Add(new InfoAuthor { Header = "Autor", Info = "Vývoj", Name = "Jan", Contact = "jan@example.com", Address = "Praha", Note = "-" });

            var items = InfoAuthorsStatic.InfoItemss;
            Assert.Single(items);
            Assert.Equal("Autor", items[0].Header);
            Assert.Equal(new[] { "=Vývoj", "=Jan", "=jan@example.com", "=Praha", "=-" }, Walk(items[0]));
        }
    }
}
