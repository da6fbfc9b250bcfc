/*
 * Checks that DataModel lists the controllers named in the device-list file and that a saved axis
 * assignment comes back on the device with the same GUID. InitModel writes an empty Standard.xml
 * and points Manager.DeviceListFile at a new temp file of "name;guid" lines before building each
 * model.
 */
using System.IO;
using beltaRia.aeroConfJoystick;
using Microsoft.DirectX.DirectInput;
using Xunit;

namespace beltaRia.Tests
{
    public class JoystickTests
    {
        private const string GuidA = "6f1d2b60-d5a0-11cf-bfc7-444553540000";
        private const string GuidB = "6f1d2b61-d5a0-11cf-bfc7-444553540000";

        private static DataModel InitModel(params string[] devices)
        {
            Languages.Init();
            // Without the simulator's control file the model stops on a message box; an empty one
            // lets it fall back to its default axis names.
            string standardFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
                + "/Microsoft/FSX/Controls/Standard.xml";
            Directory.CreateDirectory(Path.GetDirectoryName(standardFile));
            // WriteAllText replaces any Standard.xml already at that path.
            File.WriteAllText(standardFile, "<SimBase.Document/>");
            // Static, so the path stays set for later Manager calls and later tests in the same
            // process.
            Manager.DeviceListFile = Path.GetTempFileName();
            File.WriteAllLines(Manager.DeviceListFile, devices);
            DataModel model = new DataModel();
            model.Init();
            return model;
        }

        [Fact]
        public void SavedAssignmentIsLoadedOntoTheSameDeviceAndAxis()
        {
            // The padded name checks that names come back trimmed; the lower-case GUID is expected
            // back in upper case.
            DataModel model = InitModel("  Stick One  ;" + GuidA, "Pedals;" + GuidB);
            Assert.Equal(2, model.JoystickList.Count);
            Assert.Equal("Stick One", model.JoystickList[0].Name);
            Assert.Equal(GuidB.ToUpper(), model.JoystickList[1].GUID);
            model.JoystickList[1].AxisList[2].AxisEvent = EAxisEvent.AXIS_RUDDER_SET;
            Assert.True(model.SaveIniFile());

            // A new model built from the same devices, so the assignment can only come from the
            // file SaveIniFile wrote.
            DataModel loaded = InitModel("Stick One;" + GuidA, "Pedals;" + GuidB);
            Assert.Equal(EAxisEvent.AXIS_RUDDER_SET, loaded.JoystickList[1].AxisList[2].AxisEvent);
            Assert.Equal(EAxisEvent.UNDEF, loaded.JoystickList[0].AxisList[2].AxisEvent);
        }

        [Fact]
        public void NoDeviceSelectsNothingAndSavedDeviceNoLongerAttachedIsSkipped()
        {
            DataModel model = InitModel("Pedals;" + GuidB);
            model.JoystickList[0].AxisList[0].AxisEvent = EAxisEvent.AXIS_AILERONS_SET;
            Assert.True(model.SaveIniFile());

            // Only a device with a different GUID is present, so the saved Pedals assignment must
            // not land on it.
            DataModel other = InitModel("Stick One;" + GuidA);
            Assert.Equal(EAxisEvent.UNDEF, other.JoystickList[0].AxisList[0].AxisEvent);

            // An empty device file gives no joystick and leaves SelectJoystick null.
            DataModel none = InitModel();
            Assert.Empty(none.JoystickList);
            Assert.Null(none.SelectJoystick);
        }
    }
}
