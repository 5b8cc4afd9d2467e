/*
 * Supplies three cloud-key strings, named salt, input vector and password hash, through
 * ICryptographySettings, with a development and a production implementation that differ only in
 * the literals they return. Each property is expression-bodied, so every read returns the same
 * literal.
 */
namespace GartaVel.Core.Configurations
{
    public interface ICryptographySettings
    {
        string CloudKeySalt { get; }
        string CloudKeyInputVector { get; }
        string CloudKeyPasswordHash { get; }
    }

    public class CryptographySettingsDevelopment : ICryptographySettings
    {
        public string CloudKeySalt => "YOUR_DEV_CLOUD_KEY_SALT";
        public string CloudKeyInputVector => "YOUR_DEV_CLOUD_KEY_IV";
        public string CloudKeyPasswordHash => "YOUR_DEV_CLOUD_KEY_PASSWORD";
    }

    public class CryptographySettingsProduction : ICryptographySettings
    {
        public string CloudKeySalt => "YOUR_PROD_CLOUD_KEY_SALT";
        public string CloudKeyInputVector => "YOUR_PROD_CLOUD_KEY_IV";
        public string CloudKeyPasswordHash => "YOUR_PROD_CLOUD_KEY_PASSWORD";
    }
}
