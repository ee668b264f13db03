// Background piece that, like the sun, Reset puts back where it started.
public class copter : sun { }
