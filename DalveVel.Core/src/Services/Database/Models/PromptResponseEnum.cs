/*
 * A user's answer to a prompt, with NotAsked as the zero default value.
 */
using SQLite.Net.Attributes;

namespace DalveVel.Core.Services.Database.Models
{
  public enum PromptResponseEnum
  {
    NotAsked,
    No,
    Yes,
    Ignore
  }
}
