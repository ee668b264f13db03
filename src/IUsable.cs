// Something a manager can use up, like the plasm bubble.
public interface IUsable
{
    void Use();
}
