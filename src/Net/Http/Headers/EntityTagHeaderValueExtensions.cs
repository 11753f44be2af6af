using System;
using System.Net.Http.Headers;

namespace GallaTor.Net.Http.Headers
{
  /// <summary>
  /// Extension methods that move an entity tag and its weak flag between the System.Net.Http and
  /// Microsoft.Net.Http.Headers header types; a null input always returns null.
  /// </summary>
  public static class EntityTagHeaderValueExtensions
  {
    /// <summary>
    /// Converts a <see cref="EntityTagHeaderValue" /> to a <see cref="Microsoft.Net.Http.Headers.EntityTagHeaderValue" />.
    /// </summary>
    /// <param name="entityTag">Input header to convert.</param>
    /// <returns>Converted header.</returns>
    [CLSCompliant(false)]
    public static Microsoft.Net.Http.Headers.EntityTagHeaderValue? ToMicrosoftImplementation(this EntityTagHeaderValue? entityTag)
    {
      if (entityTag == null)
      {
        return null;
      }

      // The tag string is passed unchanged, so any quotes it carries are kept as they are.
      return new Microsoft.Net.Http.Headers.EntityTagHeaderValue(
        entityTag.Tag,
        entityTag.IsWeak
      );
    }

    /// <summary>
    /// Reverse of ToMicrosoftImplementation; a null input returns null.
    /// </summary>
    [CLSCompliant(false)]
    public static EntityTagHeaderValue? ToSystemImplementation(this Microsoft.Net.Http.Headers.EntityTagHeaderValue? entityTag)
    {
      if (entityTag == null)
      {
        return null;
      }

      // Make string copy of Microsoft's StringSegment-encoded Tag
      return new EntityTagHeaderValue(
        entityTag.Tag.ToString(),
        entityTag.IsWeak
      );
    }
  }
}
