using Xunit;
public class Smoke { [Fact] public void Ok(){ Assert.True(true); } }
