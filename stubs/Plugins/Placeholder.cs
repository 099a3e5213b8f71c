// Placeholder until the SDK stand-ins land.
