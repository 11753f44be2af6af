/*
 * Checks how the content of a successful ApiResponse is read: as text, as a Guid, as one JSON
 * object, or as JSON array items streamed one by one. It also checks what is refused: a JSON null,
 * a media type that is not JSON, and any failed response. AnswerAsync sets the fake answer and
 * always sends the same AvailableApps call, so each case varies only the status, the content and
 * the media type.
 */
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Net.Http;
using GallaTor.Net.Http.Exceptions;

using System.Net;

namespace GallaTor.Tests;

public sealed class ApiResponseContentTests : IDisposable
{
    private readonly TestApi _api = new();

    public void Dispose() => _api.Dispose();

    private Task<ApiResponse> AnswerAsync(HttpStatusCode status, string content, string mediaType)
    {
        _api.Server.Answer = _ => TestApi.Answer(status, content, mediaType);
        return _api.Client.RequestAsync(_api.Calls.Update.AvailableApps(false));
    }

    [Fact]
    public async Task Content_is_read_as_text_guid_json_object_and_json_array()
    {
        var id = Guid.NewGuid();

        Assert.Equal("bonjour", (await AnswerAsync(HttpStatusCode.OK, "bonjour", "text/plain")).GetContentAsString());
        // The Guid is parsed from the plain-text body, the same text that Guid.ToString wrote.
        Assert.Equal(id, (await AnswerAsync(HttpStatusCode.OK, id.ToString(), "text/plain")).GetContentAsGuid());
        var model = await (await AnswerAsync(HttpStatusCode.OK, """{"login":"jean"}""", "application/json")).GetContentAsJsonAsync<LoginRequest>();
        Assert.Equal("jean", model.Login);
        var items = await (await AnswerAsync(HttpStatusCode.OK, """[{"login":"a"},{"login":"b"}]""", "application/json")).GetContentAsJsonEnumerableAsync<LoginRequest>().ToListAsync();
        Assert.Equal(["a", "b"], items.Select(i => i.Login));
    }

    [Fact]
    public async Task Null_json_values_are_refused()
    {
        var nullBody = await AnswerAsync(HttpStatusCode.OK, "null", "application/json");
        // A JSON null body is refused with InvalidOperationException instead of giving a null
        // model.
        await Assert.ThrowsAsync<InvalidOperationException>(() => nullBody.GetContentAsJsonAsync<LoginRequest>());

        var read = new List<string>();
        var nullItem = await AnswerAsync(HttpStatusCode.OK, """[{"login":"a"},null]""", "application/json");
        // Items are yielded one at a time, so "a" is received before the null item throws.
        await Assert.ThrowsAsync<InvalidOperationException>(async () =>
        {
            await foreach (var item in nullItem.GetContentAsJsonEnumerableAsync<LoginRequest>())
            {
                read.Add(item.Login);
            }
        });
        Assert.Equal(["a"], read);
    }

    [Fact]
    public async Task A_wrong_media_type_or_a_failed_response_cannot_be_read()
    {
        var text = await AnswerAsync(HttpStatusCode.OK, "{}", "text/plain");
        // Asking for JSON from a text/plain answer throws ResponseMismatchException, even though
        // the text itself is valid JSON.
        await Assert.ThrowsAsync<ResponseMismatchException>(() => text.GetContentAsJsonAsync<LoginRequest>());

        var failed = await AnswerAsync(HttpStatusCode.NotFound, "absent", "text/plain");
        // Any read of a failed response throws, even as text, because it is not an
        // HttpSuccessResponse.
        var ex = Assert.Throws<InvalidOperationException>(() => failed.GetContentAsString());
        Assert.Equal("Impossible de désérialiser le contenu de la réponse, car celle-ci n'est pas de type HttpSuccessResponse.", ex.Message);
    }
}
