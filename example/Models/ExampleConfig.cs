/*
 * Settings the example plugin keeps: a greeting and a count of saves.
 */
namespace Example.Models
{
    public class ExampleConfig
    {
        public string Greeting { get; set; } = "Hello";
        public int SaveCount { get; set; }
    }
}
