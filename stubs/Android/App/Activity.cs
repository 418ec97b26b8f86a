/* Stand-in for Mono.Android's Android.App.Activity (placeholder, to be filled). */
namespace Android.App { public partial class Activity { } }
