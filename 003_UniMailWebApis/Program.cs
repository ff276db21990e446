using Ellano.Dependency;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UniMail.Providers;
using Unity;

// The mail web API: UniMailController over the provider registered as "UniMail".
DependencyConfig.GetContainer().RegisterType<IMailProvider, UniMail.Providers.MailProviders.UniMailProvider>("UniMail");

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
var app = builder.Build();
app.MapControllers();
app.Run();
