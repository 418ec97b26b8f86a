/* Stand-in for Mono.Android's Android.Content.Intent (placeholder, to be filled). */
namespace Android.Content { public partial class Intent { } }
