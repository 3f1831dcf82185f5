/*
 * Rating window tab, RatingController's tab index 0..4, taken from the clicked TabItem's id. No
 * tab is named in code.
 */
public enum RatingTab
{
}
