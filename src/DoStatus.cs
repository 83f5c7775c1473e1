public enum DoStatus
{
    None = 0,
    Todo = 1,
    Doing = 2,
    Fail = 3,
    Done = 4,
}
