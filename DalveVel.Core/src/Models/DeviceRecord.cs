/*
 * Paired-holder record kept locally and converted to and from its DMS store form. A new record
 * gets a composite id, is active, has Created equal to Modified, and starts with an eight-byte
 * zero LastTick. LastTick travels to the store as Base64 and comes back through a decoder that
 * falls back to eight zero bytes on malformed text.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.API;
using DMS;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
  public class DeviceRecord : SyncEntity
  {
    public DeviceRecord()
    {
    }

    public DeviceRecord(string userId, string deviceId, string deviceName, string moduleTick)
    {
      // Id is plain concatenation: userId "u1" and deviceId "d9" give "u1d9", so each user and
      // device pair gets one id.
      Id = userId + deviceId;
      UserId = userId;
      DeviceId = deviceId;
      DeviceName = deviceName;
      IsActive = true;

      Created = SystemDate.Now;
      Modified = Created;
      ModuleTick = moduleTick;
      UtcDateTime = DateTimeOffset.UtcNow;

      // Eight zero bytes as the starting tick, the same shape the Base64 fallback returns.
      LastTick = new byte[8];
    }

    public DeviceRecord(DMS.Models.DeviceRecord storeRecord, string userId)
    {
      ConvertFromStoreRecord(storeRecord, userId);
    }

    [Indexed]
    public string DeviceId { get; set; }

    [Indexed]
    public string DeviceName { get; set; }

    public byte[] LastTick { get; set; }

    public string ModuleTick { get; set; }

    public bool IsActive { get; set; }

    public bool IndicationEnabled { get; set; }

    public DateTimeOffset UtcDateTime { get; set; } = SystemDate.Default;

    public DateTimeOffset LastSync { get; set; } = SystemDate.Default;

    public DateTimeOffset Created { get; set; } = SystemDate.Default;

    public DateTimeOffset Modified { get; set; } = SystemDate.Default;

    /// <summary>
    /// True once the holder's module tick at pairing is stored.
    /// </summary>
    public bool HasTick()
    {
      return !string.IsNullOrEmpty(ModuleTick);
    }

    public DMS.Models.DeviceRecord ConvertToStoreRecord()
    {
      return new DMS.Models.DeviceRecord
      {
        Created = this.Created.UtcDateTime,
        DeviceId = this.DeviceId,
        DeviceName = this.DeviceName,
        IsActive = this.IsActive,
        IsDeleted = this.IsDeleted,
        LastSync = this.LastSync.UtcDateTime,
        LastTick = Convert.ToBase64String(this.LastTick),
        Modified = this.Modified.UtcDateTime,
        ModuleTick = this.ModuleTick,
        RecordId = this.Id,
        UtcDateTime = this.UtcDateTime.UtcDateTime
      };
    }

    public void ConvertFromStoreRecord(DMS.Models.DeviceRecord storeRecord, string userId)
    {
      Created = storeRecord.Created;
      DeviceId = storeRecord.DeviceId;
      DeviceName = storeRecord.DeviceName;
      IsActive = storeRecord.IsActive;
      IsDeleted = storeRecord.IsDeleted;
      LastSync = storeRecord.LastSync;
      LastTick = ConvertFromBase64(storeRecord.LastTick);
      Modified = storeRecord.Modified;
      ModuleTick = storeRecord.ModuleTick;
      Id = storeRecord.RecordId;
      UtcDateTime = storeRecord.UtcDateTime;
      UserId = userId;
      // Cleared after copying so data just read from the store is not treated as a pending local
      // change.
      IsModified = false;
    }

    /// <summary>
    /// Malformed Base64 yields eight zero bytes instead of an exception, so one bad stored value
    /// does not stop the record loading.
    /// </summary>
    byte[] ConvertFromBase64(string base64String)
    {
      try
      {
        return Convert.FromBase64String(base64String);
      }
      catch (FormatException)
      {
        return new byte[8];
      }
    }
  }
}
