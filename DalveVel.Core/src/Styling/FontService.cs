/*
 * A font weight scale and a converter from an MvxFont to a platform font object.
 */
using System;

namespace DalveVel.Core.Styling
{
  public enum MvxWeightEnum
  {
    Thin,
    Light,
    Regular,
    Medium,
    SemiBold,
    Bold,
    Heavy
  }

  public interface IMvxNativeFont
  {
    Object ToNative(MvxFont mvxFont);
  }

}
