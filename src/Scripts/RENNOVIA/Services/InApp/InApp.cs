// Namespace of the in-app purchase services, which AppSettings names in a using line; its settings are AppSettings.IAPSettings.
namespace RENNOVIA.Services.InApp
{
}
