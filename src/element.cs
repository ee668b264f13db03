// The four kinds of falling element and catcher.
public enum element { fire, water, earth, air }
