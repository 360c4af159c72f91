/*
 * Password change request with data-annotation rules: the current and new passwords are required,
 * the new one must meet the strength pattern, and the confirmation must equal NewPassword.
 */
using System.ComponentModel.DataAnnotations;

namespace JalbeTra.Models
{
    public class UpdatePassword
    {
        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Current password")]
        public string CurrentPassword { get; set; }

        /// <summary>
        /// Lookaheads require a lowercase letter, an uppercase letter, a digit, a non-word
        /// character and at least eight characters; Abcdef1! passes, but abcdef1! fails for lack of
        /// an uppercase letter.
        /// </summary>
        [Required]
        [RegularExpression(@".*(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.*\W)(?=.{8,}).*", ErrorMessage = "Password is required; a valid password is at least 8 characters long; has at least one upper case, one lower case, a number and a symbol")]
        [DataType(DataType.Password)]
        [Display(Name = "New password")]
        public string NewPassword { get; set; }

        [DataType(DataType.Password)]
        [Display(Name = "Confirm new password")]
        [Compare("NewPassword", ErrorMessage = "The new password and confirmation password do not match.")]
        public string ConfirmPassword { get; set; }
    }
}
