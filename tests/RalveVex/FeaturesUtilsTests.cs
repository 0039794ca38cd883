using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Talsatec;
using Xunit;

namespace Parts.Tests.RalveVex
{
    public class FeaturesUtilsTests
    {
        // No licence file on this machine: the licence gates RalveVex's settings pages ask must refuse.
        [Fact]
        public void LicenceGatesRefuseWithoutLicenceFile()
        {
            Assert.False(System.IO.File.Exists(Talsatec.PathUtils.LicensingIniFilePath));
            Assert.Equal(FeaturesUtils.OnlineVoiceAvailabilityEnum.FeatureNotLicensed, FeaturesUtils.OnlineVoicesAreLicensedAndShouldBeMadeAvailableToTheUser());
            Assert.False(FeaturesUtils.IsLicensedVersion);
        }

        // The program ini's Type (shipped: ralvevex; missing or unreadable: the same) selects the
        // standard build, whose toolbar takes its buttons from the engine and settings.
        [Fact]
        public void ProgramIniSelectsStandardBuild()
        {
            Assert.Equal(RalveVexBuildEnum.RalveVex, BuildInProgramDomain());
        }

        public static class Probe
        {
            public static void ReadBuild()
            {
                AppDomain.CurrentDomain.SetData("build", FeaturesUtils.RalveVexBuild);
            }
        }

        // PathUtils takes the program's version from the entry assembly, which a test domain has
        // not: the build is read in a domain started from a small emitted program.
        private static RalveVexBuildEnum BuildInProgramDomain()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var name = new AssemblyName("RalveVexBuildProbe");
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
            var type = assembly.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Program");
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            var il = main.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(Probe).GetMethod(nameof(Probe.ReadBuild)));
            il.Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main);
            assembly.Save(name.Name + ".exe");

            var domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                domain.ExecuteAssembly(Path.Combine(dir, name.Name + ".exe"));
                return (RalveVexBuildEnum)domain.GetData("build");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
