/*
 * Decodes raw bytes into a TestRecord for the active device and returns it paired with a flag.
 */
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.DataMigrations;
using DalveVel.Core.Services.Database.Models;
using System.Collections.Generic;

namespace DalveVel.Core.Services.Bluetooth
{
  public interface ITestRecordDecoder
  {
    KeyValuePair<TestRecord, bool> GetTestRecord(byte[] data, DeviceRecord activeDevice, int timePuc);
  }
}
