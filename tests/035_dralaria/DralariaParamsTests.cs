extern alias p035;
using System;
using System.IO;
using p035::dralaria.dralaria_extlib;
using Xunit;

namespace Tests.T035
{
    public class DralariaParamsTests : IDisposable
    {
        // the core's folder (no InstallPath in the registry: the program's folder) holds the person file and its texts
        readonly string _modules = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules64");

        public DralariaParamsTests()
        {
            Directory.CreateDirectory(Path.Combine(_modules, "iv"));
            Directory.CreateDirectory(Path.Combine(_modules, "en"));
            File.WriteAllText(Path.Combine(_modules, "iv", "dralaria.person.axcnfg"), @"{""Root"":{""InternalType"":""ROOT"",""Units"":[{""InternalType"":""PERSON"",""Units"":[],""Properties"":[
                {""Id"":""access_mode"",""Type"":""int32"",""DefaultValue"":1,""EnumConstraint"":{""Items"":[{""Name"":""$Card"",""Value"":1},{""Name"":""$Face"",""Value"":2}]}},
                {""Id"":""floor"",""Type"":""int32"",""RangeConstraint"":{""Min"":1,""Max"":9,""Default"":1}}]}]}}");
            File.WriteAllText(Path.Combine(_modules, "en", "dralaria.person.resx"),
                @"<root><data name=""Card"" xml:space=""preserve""><value>Card only</value></data><data name=""Face"" xml:space=""preserve""><value>Face only</value></data></root>");
        }

        public void Dispose() => Directory.Delete(_modules, true);

        [Fact]
        public void PersonFileGivesTheEditorsAndTheirTexts()
        {
            var ext = new EntrypointParams();
            Assert.Equal(new[] { "access_mode", "floor" }, ext.SuitableParamNames);
            Assert.Equal("Face only", ext.CreateShortStringValue("access_mode", 2));
            Assert.Equal("Card only", ext.CreateShortStringValue("access_mode", 7));  // unknown value: the default item
            using (var list = ext.GetExtensionDropDownControl("access_mode", 2, null, null))
                Assert.Equal("2", list.GetResult().ToString());
            using (var spin = ext.GetExtensionDropDownControl("floor", 5, null, null))
                Assert.Equal(5, spin.GetResult());
        }
    }
}
