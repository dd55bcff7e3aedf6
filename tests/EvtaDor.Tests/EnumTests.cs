using System.Linq;
using EvtaDor.Enum;
using EvtaDor.Enums;
using EvtaDor.Security;
using Xunit;

namespace EvtaDor.Tests
{
    public class EnumTests
    {
        [Fact]
        public void DescriptionTextsThroughEnum01AndEnumGlobal()
        {
            Assert.Equal("Admin", Enum01.EnumToString(UserIdentAndPsw.EnumUserType.RegAdmin));
            Assert.Equal(UserIdentAndPsw.EnumUserType.RegExpert, Enum01.StringToEnum<UserIdentAndPsw.EnumUserType>("Expert"));

            var items = EnumGlobal.GetItems<UserIdentAndPsw.EnumUserType>();
            Assert.Equal(Enum01.GetEnumValues<UserIdentAndPsw.EnumUserType>(), items.Select(i => i.Key).ToArray());
            Assert.Equal("Vývojář", items.Single(i => i.Key == UserIdentAndPsw.EnumUserType.Developer).Value);
            Assert.Equal(items, new EnumTest<UserIdentAndPsw.EnumUserType>().Items);
        }
    }
}
