/*
 * Covers the security helpers. These are an HMAC-SHA256 returned as hex text, signing an
 * AppValidation message as XML and checking that signature, and reading the device ident from the
 * registry. UserIdentAndPsw's static ident and password checks are also covered.
 * UserIdentAndPswTests share the ActivationTests.Statics collection because the checks read static
 * user info.
 */
using System;
using EvtaDor.Device;
using EvtaDor.Infos;
using EvtaDor.Security;
using Microsoft.Win32;
using Xunit;
using static EvtaDor.Security.UserIdentAndPsw;

namespace EvtaDor.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void HmacSha256OfRfc4231CaseTwoAsUpperHex()
        {
            // Key and message go in as strings, and the 32-byte result comes back as 64 uppercase
            // hex digits.
            Assert.Equal("5BDCC146BF60754E6A042426089575C75A003F089D2739839DEC58B964EC3843",
                HashAndSignatureStatic.CreateHashHMACSHA256AsString("Jefe", "what do ya want for nothing?"));
        }

        [Fact]
        public void SignedMessagePassesOnlyUnchangedAndWithSameKey()
        {
            var msg = new AppValidation { MsgIdent = "0123456789", InfoValid = new InfoValidation { Msg = "hello" } };
            // The message is signed with key1, and each check below changes one thing.
            string xml = SecuritySignature.CreateXmlSignature(msg, "key1");

            Assert.True(SecuritySignature.CheckXmlSignature(xml, "key1"));
            // A single changed letter in the signed content makes the check fail.
            Assert.False(SecuritySignature.CheckXmlSignature(xml.Replace("hello", "hellO"), "key1"));
            Assert.False(SecuritySignature.CheckXmlSignature(xml, "key2"));
            // A message with no signature gives false instead of throwing.
            Assert.False(SecuritySignature.CheckXmlSignature("<AppValidation><MsgIdent>1</MsgIdent></AppValidation>", "key1"));
        }

        // Mono keeps its own registry where MONO_REGISTRY_PATH points (set by the test command)
        [Fact]
        public void DeviceIdentReadsProductIdFromRegistry()
        {
            // This makes the test fail plainly if Mono's registry location is not set, before
            // anything is written.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")));
            // CreateSubKey opens the key, or makes it if it is missing. The value stored here is
            // what DeviceIdent must return.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                key.SetValue("ProductId", "00330-80000-00000-AA123");

            Assert.Equal("00330-80000-00000-AA123", DeviceInfoStatic.DeviceIdent);
        }
    }

    // GetCheckSum reads InfoUserStatic.Info, so these share the static-state collection
    [Collection(ActivationTests.Statics)]
    public class UserIdentAndPswTests
    {
        /// <summary>
        /// The nested initialiser sets properties on the existing Base instead of replacing it.
        /// </summary>
        static InfoApp App() => new InfoApp { Base = { ProjName = "Proj", AppNameShort = "App", AppIdent = "M", System = "Win", Language = "cz" } };

        /// <summary>
        /// This fills ident and password into a user (a new one unless one is given), runs
        /// CheckUserParams with the app above and a signing key, and returns the error that it set.
        /// </summary>
        static EnumUserErr Check(string ident, string psw, bool checkCRC, InfoUser user = null)
        {
            user = user ?? new InfoUser();
            user.Ident = ident;
            user.Psw = psw;
            CheckUserParams(App(), user, "sign-key", checkCRC);
            return user.UserError;
        }

        [Fact]
        public void CheckUserParamsReportsEachError()
        {
            var user = new InfoUser();
            Assert.Equal(EnumUserErr.ErrUserPswd, Check("01a01-000b011", "ZZZAAA", true, user));
            // The check wrote the ident back with its non-digits dropped.
            Assert.Equal("0101000011", user.Ident);
            Assert.Equal(EnumUserErr.ErrUserIdent, Check("01a0100001", "ZZZAAAA---", true));
            Assert.Equal(EnumUserErr.ErrAppIdent, Check("0101000011", "ZZQAAAA---", true));
            // a check sum is three letters, so "---" never matches
            Assert.Equal(EnumUserErr.ErrCrcPswd, Check("0101000011", "ZZMAAAA---", true));
            Assert.Equal(EnumUserErr.ErrCrcPswd, Check("0101000011", "zzxaaaa---", true));

            // Check calls it with checkCRC false: the first two letters give the month it ends
            user = new InfoUser();
            // Passing the same user object lets the test read the TimeValid that the check set.
            Assert.Equal(EnumUserErr.ErrTime, Check("0101000011", "AAZAAAA---", false, user));
            Assert.Equal(new DateTime(2010, 1, 31), user.TimeValid);
            Assert.Equal(EnumUserErr.None, Check("0101000011", "ZZZAAAA---", false, user));
            // A passing check clears TimeValid back to null.
            Assert.Null(user.TimeValid);
        }

        [Fact]
        public void SetUserParamsMapsIdentAndPswLetters()
        {
            var types = new[] {
                ("0101000000", EnumUserType.RegAdmin), ("0101000002", EnumUserType.RegExpert), ("0101000009", EnumUserType.RegSpecial),
                ("0101000010", EnumUserType.GstSpecial), ("0101999990", EnumUserType.RegUser), ("0101999999", EnumUserType.GstUser),
                ("0101999995", EnumUserType.None) };
            // The password stays the same, so only the ident decides the type. The groups come out
            // the same for every type except RegAdmin, which gets All in both.
            foreach (var (ident, type) in types)
            {
                var u = new InfoUser { Ident = ident, Psw = "ZZZBCAB---" };
                SetUserParams(u);
                Assert.Equal(type, u.UserType);
                Assert.Equal(type == EnumUserType.RegAdmin ? EnumAddGroups.All : EnumAddGroups.Group2 | EnumAddGroups.Group5, u.ExtraGroups);
                Assert.Equal(type == EnumUserType.RegAdmin ? EnumAddGroups.All : EnumAddGroups.Group1, u.ExpermGroups);
            }

            // A four-digit ident is reported as ErrOther and leaves the type at None.
            var bad = new InfoUser { Ident = "0101", Psw = "ZZZAAAA---" };
            SetUserParams(bad);
            Assert.Equal(EnumUserErr.ErrOther, bad.UserError);
            Assert.Equal(EnumUserType.None, bad.UserType);
        }

        [Fact]
        public void PswFirstPartAndGroupTexts()
        {
            // The result is upper case with the digit gone, in the form of three letters, a dash
            // and three letters.
            Assert.Equal("ZZZ-AAA", GetUserPswFirstPart("zz1z-aaaa---"));
            Assert.Equal("---", GetUserPswFirstPart("ab12cd"));
            // Null gives the same --- as unusable text, instead of throwing.
            Assert.Equal("---", GetUserPswFirstPart(null));

            // Groups are written as none, all, or the list of group numbers.
            Assert.Equal("Skupiny: (žádné)", GetFrendlyStringGromGroups(EnumAddGroups.None));
            Assert.Equal("Skupiny: Všechny", GetFrendlyStringGromGroups(EnumAddGroups.All));
            Assert.Equal("Skupiny: 1, 3", GetFrendlyStringGromGroups(EnumAddGroups.Group1 | EnumAddGroups.Group3));
        }
    }
}
