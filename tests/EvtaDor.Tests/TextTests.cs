/*
 * Checks the Czech-aware text helpers. PrvniPismenaVelka trims, collapses runs of spaces and
 * capitalises each word, and it gives null and all-blank input back as they are. RemoveDiacritism
 * in TextUtils01 and in Cestina01 must agree.
 */
using EvtaDor.Others;
using EvtaDor.Text;
using Xunit;

namespace EvtaDor.Tests
{
    public class TextTests
    {
        [Fact]
        public void PrvniPismenaVelkaCapitalisesEachWord()
        {
            Assert.Equal("Čeněk Šťastný Novák", TextUtils01.PrvniPismenaVelka("  čeněk   ŠŤASTNÝ novák "));
            // Mc/Mac and letters after an apostrophe or a dash are capitals too, but not the 's ending
            Assert.Equal("McDonald's O'Neil Jean-Luc", TextUtils01.PrvniPismenaVelka("mcdonald's o'neil jean-luc"));
            Assert.Null(TextUtils01.PrvniPismenaVelka(null));
            Assert.Equal("  ", TextUtils01.PrvniPismenaVelka("  "));
        }

        [Fact]
        public void RemoveDiacritismKeepsBaseLetters()
        {
            const string text = "Příliš žluťoučký kůň ÚPĚL ďábelské ódy, łódź";
            // ł stays as it is, while ó and ź lose their marks.
            const string plain = "Prilis zlutoucky kun UPEL dabelske ody, łodz";
            Assert.Equal(plain, TextUtils01.RemoveDiacritism(text));
            Assert.Equal(plain, Cestina01.RemoveDiacritism(text));
        }
    }
}
