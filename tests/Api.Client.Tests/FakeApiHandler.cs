namespace GallaTor.Tests;

/// <summary>
/// Joue le rôle de l'API web : répond à chaque requête avec <see cref="Answer"/> et enregistre ce qu'il a reçu.
/// </summary>
public sealed class FakeApiHandler : HttpMessageHandler
{
    public Func<HttpRequestMessage, HttpResponseMessage> Answer { get; set; } = _ => new(System.Net.HttpStatusCode.OK);

    public List<(HttpRequestMessage Request, string? Body)> Received { get; } = [];

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Received.Add((request, request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
        var response = Answer(request);
        response.RequestMessage = request;
        return response;
    }
}
