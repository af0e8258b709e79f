/*
 * Exposes the device's Firebase instance ID token to shared code through IFirebaseService, which
 * is registered as a Xamarin.Forms dependency; OnTokenRefresh reads the refreshed token from
 * FirebaseInstanceId and passes it to SendRegistrationToServer.
 */
using Android.App;
using CRMMobile.IServices;
using Firebase.Iid;

[assembly: Xamarin.Forms.Dependency(typeof(CRMMobile.Droid.FirebaseIIDService))]

namespace CRMMobile.Droid
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIIDService : FirebaseInstanceIdService, IFirebaseService
    {
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
        }

        public string GetToken()
        {
            return FirebaseInstanceId.Instance.Token;
        }
    }
}
