// Stands in for the Facebook SDK (Facebook.Unity): the game imports the namespace but calls nothing in it.
namespace Facebook.Unity
{
}
