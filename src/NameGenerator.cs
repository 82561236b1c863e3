/*
 * Supplies random first and last names drawn from fixed lists through RandomUtil.Pick. First
 * chooses the male or female list with even odds, and then picks a name from that list.
 */
using BCJusticeFramework;

public static class NameGenerator
{
    private static readonly string[] MaleFirstNames =
    {
        "John","Michael","David","James","Robert","Daniel","Chris","Kevin",
        "Anthony","Marcus","Brian","Joshua","Eric","Aaron","Tyler","Derek",
        "Caleb","Luis","Andre","Sean"
    };

    private static readonly string[] FemaleFirstNames =
    {
        "Sarah","Emily","Jessica","Ashley","Brittany","Amanda","Nicole","Kayla",
        "Megan","Lauren","Alyssa","Maria","Jasmine","Taylor","Destiny"
    };

    private static readonly string[] LastNames =
    {
        "Smith","Johnson","Williams","Brown","Jones","Garcia","Miller","Davis",
        "Rodriguez","Wilson","Anderson","Thomas","Taylor","Moore","Jackson",
        "Martin","Lee","Perez","Thompson","White","Harris","Sanchez","Clark",
        "Lewis","Robinson","Walker"
    };

    public static string MaleFirst()
    {
        return RandomUtil.Pick(MaleFirstNames);
    }

    public static string FemaleFirst()
    {
        return RandomUtil.Pick(FemaleFirstNames);
    }

    public static string First()
    {
        // Chance(50) passes on 50 of the 100 possible rolls, so each list is chosen half the time.
        // With 20 male and 15 female names, any one male name comes up 2.5 percent of the time and
        // any female name about 3.3 percent.
        return RandomUtil.Chance(50)
            ? MaleFirst()
            : FemaleFirst();
    }

    public static string Last()
    {
        return RandomUtil.Pick(LastNames);
    }
}
