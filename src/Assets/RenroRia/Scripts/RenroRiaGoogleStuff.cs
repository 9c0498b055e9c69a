/*
 * Supplies a fixed Google Play public key, which the AppsFlyer mapper returns as its
 * AndroidPublicKey.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Mobile;

public class MMMGooglePlayApiKeySource: IGooglePlayApiKeySource {
    public string GoogleApiKey {
        get {
            return "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        }
    }
}
