using Ellano.Dependency;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UniMail.Providers;
using Unity;

// The mail web API: UniMailController over the provider registered as "UniMail".
DependencyConfig.GetContainer().RegisterType<IMailProvider, UniMail.Providers.MailProviders.UniMailProvider>("UniMail");

var builder = WebApplication.CreateBuilder(args);
// Newtonsoft binding, so that object-typed metadata reaches the mail server as the client sent it.
builder.Services.AddControllers().AddNewtonsoftJson();
var app = builder.Build();
app.MapControllers();
app.Run();
