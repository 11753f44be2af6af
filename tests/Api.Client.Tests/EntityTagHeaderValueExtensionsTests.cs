/*
 * Checks that converting an entity tag between the System.Net.Http.Headers and
 * Microsoft.Net.Http.Headers types, in both directions, keeps the quoted tag and the weak flag.
 */
using GallaTor.Net.Http.Headers;

using System.Net.Http.Headers;

namespace GallaTor.Tests;

public sealed class EntityTagHeaderValueExtensionsTests
{
    [Fact]
    public void Conversions_keep_the_tag_and_the_weak_flag()
    {
        var converted = new EntityTagHeaderValue("\"v1\"", isWeak: true).ToMicrosoftImplementation()!;
        Assert.Equal(("\"v1\"", true), (converted.Tag.ToString(), converted.IsWeak));

        var back = converted.ToSystemImplementation()!;
        Assert.Equal(("\"v1\"", true), (back.Tag, back.IsWeak));

        // A null value of either type converts to null instead of throwing.
        Assert.Null(((EntityTagHeaderValue?)null).ToMicrosoftImplementation());
        Assert.Null(((Microsoft.Net.Http.Headers.EntityTagHeaderValue?)null).ToSystemImplementation());
    }
}
