namespace Assets.modules.legal_gates {
  public static class ConsentGate {
    // Placeholders: the real addresses of the legal documents are not in the files.
    public const string
      PRIVACY_POLICY_LINK = "https://example.com/privacy-policy",
      TERMS_OF_USE_LINK = "https://example.com/terms-of-use";
  }
}
